/*
 * An empty component type; PlayerInfo holds one reference to it per boat.
 */
using UnityEngine;

public class BuoyancyControl : MonoBehaviour
{
}
