/*
 * Per-boat controller state: AI, online, remote and finished flags, plus a player ID and a
 * performance value stored through two setters.
 */
using UnityEngine;

public class MotorBoatControl : MonoBehaviour
{
	public bool isAI;
	public bool isOnline;
	public bool isRemote;
	public bool IsRaceFinish;
	int playerID;
	float motorPerformanceParameter;

	public void SetPlayerID(int id)
	{
		playerID = id;
	}

	public void SetMotorPerformanceParameter(float performanceParameter)
	{
		motorPerformanceParameter = performanceParameter;
	}
}
