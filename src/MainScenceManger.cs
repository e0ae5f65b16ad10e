/*
 * Carries one static flag, false at start, and no behaviour.
 */
using UnityEngine;

public class MainScenceManger : MonoBehaviour
{
	public static bool isNoResponse = false;
}
