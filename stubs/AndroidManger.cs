// Stand-in for AndroidManger, the game's bridge to ad views, Flurry analytics and the Google Play Games room: it shows no ad and sends nothing, and logs each call.
using UnityEngine;

public class AndroidManger
{
	public static void DisableFeatureView()
	{
		Debug.Log("AndroidManger.DisableFeatureView");
	}

	public static void showFeatureView(int type)
	{
		Debug.Log("AndroidManger.showFeatureView " + type.ToString());
	}

	public static bool IsShowFullScreen()
	{
		Debug.Log("AndroidManger.IsShowFullScreen: no ad");
		return false;
	}

	public static void FlurrySend(string eventName)
	{
		Debug.Log("AndroidManger.FlurrySend " + eventName);
	}

	public static void leaveRoom()
	{
		Debug.Log("AndroidManger.leaveRoom");
	}
}
