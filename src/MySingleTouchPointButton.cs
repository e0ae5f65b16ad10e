/*
 * A button holding a settable enable flag and a static dialog flag.
 */
using UnityEngine;

public class MySingleTouchPointButton : MonoBehaviour
{
	public static bool isDialogState = false;
	public bool isEnable = true;

	public void setEnable(bool enable)
	{
		isEnable = enable;
	}
}
