/*
 * Carries one static pop-up flag, false at start, and no behaviour.
 */
using UnityEngine;

public class UIPopUp : MonoBehaviour
{
	public static bool isPop = false;
}
