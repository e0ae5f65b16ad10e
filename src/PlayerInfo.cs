/*
 * One player slot: the boat object and its components, finish flag, rank, finish time and online
 * name.
 */
using UnityEngine;

public class PlayerInfo
{
	public GameObject motorObject;
	public int motorType;
	public int motorPerformanceID;
	public MotorBoatControl motorBoatControlScripts;
	public BuoyancyControl buoyancyControlScripts;
	public bool isFinish;
	public int rank;
	public float finishTime;
	public string OnlineName = "";
}
