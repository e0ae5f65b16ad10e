/*
 * Holds the race's shared static settings: six player slots, lap and player counts, motor
 * performance tables, grade thresholds and rewards, career position, scene names and the online
 * start timing. CareerModeLevel copies one career-table row into these fields. GameReStart
 * recounts the boats still held and clears each slot's results, and DestoryReference drops every
 * boat reference. The static constructor fills every slot, so AllPlayer entries are never null.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameManager
{
	#region race
	public static int currentScence = 0;
	public static PlayerInfo[] AllPlayer = new PlayerInfo[6];
	public static int myID = 0;
	public static int numPlayers = 6;
	public static int lapNum = 3;
	public static int[] playerStartPosition = new int[]{0,1,2,3,4,5};
	public static GameObject[] motorPrefabObjects = new GameObject[10];
	public static float[] currentMotorPerformaceParameter = new float[]{80f,84f,88f,92f,96f,100f,104f,108f,112f,116f};
	public static float[] aiMotorPerformanceParameter = new float[]{76f,80f,84f,88f,92f,96f,100f,104f,108f,112f};
	public static int currentSelectMotor = 0;
	#endregion

	#region grade and reward
	/// <summary>
	/// Three grade thresholds; CareerModeLevel overwrites them from columns 3 to 5 of the level's
	/// row.
	/// </summary>
	public static float[] needValue = new float[]{0f,1f,2f};
	public static int[] rewardConis = new int[]{500,300,200,100};
	public static int playerCoins = 0;
	#endregion

	#region career
	public static int currentTopic = 0;
	public static int currentLevel = 0;
	public const int CARRER_MAX_TOPIC = 2;
	public static int[] careerModeLevel = new int[]{5,5};
	public static int[] careerTopicUnlockNeedValue = new int[]{0,10};
	public static int currentSmoothValue = 0;

	// Each topic runs one level of each race type; the second topic runs the tracks reversed.
	static int[,] careerLevelTable = new int[,]
	{
		//race type, laps, boats, needValue
		{(int)RaceType.RACETYPE.TIME_TYPE, 2, 1, 16, 20, 25},
		{(int)RaceType.RACETYPE.RACING_TYPE, 2, 6, 0, 1, 2},
		{(int)RaceType.RACETYPE.SURVIVAL_TYPE, 2, 1, 25, 15, 5},
		{(int)RaceType.RACETYPE.MOTION_TYPE, 2, 1, 0, 0, 0},
		{(int)RaceType.RACETYPE.ELIMINATE_TYPE, 3, 6, 0, 1, 2},
	};
	#endregion

	#region scenes
	public static int mainState = 0;
	public static int dialogType = 0;
	public static string nextScence = "RaceScene0";
	#endregion

	#region online
	public static bool isStart = false;
	public static double letStartTime = -1;
	public static float readyGoStateStartTime;
	static List<byte[]> roomMessages = new List<byte[]>();
	#endregion

	static GameManager()
	{
		for(int i = 0; i < AllPlayer.Length; i++)
		{
			AllPlayer[i] = new PlayerInfo();
		}
	}

	public static void CareerModeLevel()
	{
		// currentLevel must lie between 0 and 4, the table's rows, or the array access throws.
		RaceType.SetCurrentRaceType((RaceType.RACETYPE)careerLevelTable[currentLevel, 0]);
		lapNum = careerLevelTable[currentLevel, 1];
		numPlayers = careerLevelTable[currentLevel, 2];
		for(int i = 0; i < 3; i++)
		{
			needValue[i] = careerLevelTable[currentLevel, 3 + i];
		}
		// Topics interleave, so level 2 of topic 1 gives (2<<1)+1 = 5.
		currentScence = (currentLevel << 1) + currentTopic;
		// The scene name uses only the level, so both topics load the same scene.
		nextScence = "RaceScene" + currentLevel.ToString();
	}

	public static float GetElimationTime()
	{
		return 60.0f;
	}

	public static float GetElimationAddTime()
	{
		return 10.0f;
	}

	public static void GameReStart()
	{
		numPlayers = 0;
		foreach(PlayerInfo player in AllPlayer)
		{
			// a knocked-out boat is destroyed, yet still held until DestoryReference
			if((object)player.motorObject != null)
			{
				numPlayers++;
			}
			player.isFinish = false;
			player.rank = 0;
			player.finishTime = 0f;
		}
	}

	public static void DestoryReference()
	{
		foreach(PlayerInfo player in AllPlayer)
		{
			player.motorObject = null;
			player.motorBoatControlScripts = null;
			player.buoyancyControlScripts = null;
		}
		motorPrefabObjects = new GameObject[10];
	}

	// The room is the AndroidManger stand-in, with no other peer to agree with.
	public static void SendSysPeerTime()
	{
		// The start is set three seconds of real time after this call.
		letStartTime = Time.realtimeSinceStartup + 3.0;
		isStart = true;
	}

	public static void OnlineInit()
	{
		// This replaces the list, whereas ClearList empties the existing one.
		roomMessages = new List<byte[]>();
	}

	public static void ClearList()
	{
		roomMessages.Clear();
	}
}
