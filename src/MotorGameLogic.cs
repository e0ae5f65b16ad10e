/*
 * Runs one race scene. At Start it finds the spawn points and the minimap, creates one boat per
 * player and then drives a GameState machine: EnterState does the entry work for each state and
 * Update does the per-frame work. During play, boats report progress through SetCarRaceProgress.
 * That method keeps motorRaceData sorted and keeps currentMotorToRank mapping each player id to
 * its slot in that array. The HUD, lap timers, elimination countdown and minimap all read these
 * two arrays. Each race type sets finishValue and finishGradeValue and enters the finish-buffer
 * state, which plays a win or lose animation and then shows the results, coins and saved progress.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class MotorGameLogic : MonoBehaviour
{
	/// <summary>
	/// Result grade shared by the finish paths. Offline it comes from GetGrade, where 0 to 2 earn a
	/// cup and 3 is a fail. Online it holds the local player's rank. It is used as an index into
	/// GameManager.rewardConis and CupTypeTexture.
	/// </summary>
	private int finishGradeValue = 3;
	
	private Transform[] spawnPoints;
	private GameObject playerMotorObject;
	
	/// <summary>
	/// Holds one entry per motor. Only the first GameManager.numPlayers entries are sorted, so slot
	/// j holds the motor currently at rank j.
	/// </summary>
	public  MotorLapInfo[] motorRaceData;
	/// <summary>
	/// Maps a player id to that player's slot (its rank) in motorRaceData. It is rebuilt after
	/// every sort, so both arrays must always change together.
	/// </summary>
	public 	int[] currentMotorToRank;
	
	
	private Transform sceneCorner_TL;
	private Transform sceneCorner_BR;
	/// <summary>
	/// mapMesh's UVs are rewritten every frame so the minimap texture scrolls. uvs1 keeps the
	/// mesh's original UVs, so each frame starts from the untouched values and the offsets never
	/// build up.
	/// </summary>
	private Mesh mapMesh;
	private Vector2[] uvs;
	private Vector2[] uvs1;
	private Vector2 uv;
	private Vector3 planeSize;
	public GameObject MiniMapGameObject;
	public GameObject[] AIGameObjectFlag;
	Material MiniMapMaterial;
	/// <summary>
	/// s and e are the lower and upper corners of the minimap's visible texture window in
	/// normalized map space. They are recomputed for each frame in PlayerMiniPosition.
	/// </summary>
	Vector2 s,e;
	Vector3 position;
	Vector3 euler;
	
	private float startTime;
	private float bestLapTime;
	/// <summary>
	/// Starts far above any real lap time, so the first completed lap in a time race always becomes
	/// the best lap.
	/// </summary>
	private float playerBestTime = 50000.0f;
	
	/// <summary>
	/// Per-track minimap tables, indexed by GameManager.currentScence &gt;&gt; 1. xx and yy are the
	/// half-width and half-height of the visible texture window. rx and ry are sent to the minimap
	/// shader. Each table has five entries, so currentScence must stay below 10.
	/// </summary>
	private float[] xx=new float[]{0.5f,0.5f,0.5f,0.3f,0.5f};
	private float[] yy=new float[]{0.4f,0.285f,0.385f,0.185f,0.45f};
	private float[] rx=new float[]{2f,2f,2f,3.3f,2f};
	private float[] ry=new float[]{2.5f,3.5f,3.2f,5.4f,2.25f};
	
	private string tempString;
	private string cacheString;
	/// <summary>
	/// One scratch buffer shared by ShowSpeed, ShowPlayTime, StyleTime and Test. Each method clears
	/// it before it writes, so nothing written into it survives the next call.
	/// </summary>
	private StringBuilder sb=new StringBuilder(50);
	
	private int currentSpeed;
	public GameInUIShowNum ShowTimeBig;
	public GameInUIShowNum ShowTimeCenter;
	public GameInUIShowNum ShowTimeSmall;
	public GameInUIShowNum ShowSpeedShowNum;
	public GameInUIShowNum ShowLapInfoNum;
	public GameInUIShowNum ShowCurrentLapNum;
	public GameInUIShowNum ShowPositionInfoNum;
	public GameInUIShowNum ShowNowPositionNum;
	public GameInUIShowNum ShowNowPositionNameNum;
	
	public GameObject BestTimeShowObj;
	public GameInUIShowNum ShowBestTimeBig;
	public GameInUIShowNum ShowBestTimeCenter;
	public GameInUIShowNum ShowBestTimeSmall;
	
	public GameObject UIOptions;
	
	public GameObject PauseUI;
	
	public GameObject UICamera;
	
	public GameObject UIResults;

	public GameObject GameInUI3D;
	public GameObject GameInUI2D;
	
	public GameObject CountDownNew;
	
	#region Motor Camera
	private Camera lookMotorCamera;
	#endregion
	
	#region Custom UI Temp
	private float finishValue;

	public GameObject UIResultInfo;

	
	public GameObject UIOnLineResultInfo;
	public GameObject[] UIShowOnlineFinishTime;
	public ShowNum[] ShowTimeOnlineFinishTime;
	public GameObject[] UIShowOnlineFinishName;
	public GameObject[] UIShowOnlineFinishRank;
	public GameObject[] UIShowOnlineFinishLine;

	public GameObject UIFinsihButtonRestart;

	public Texture2D[]   CupTypeTexture;
	public GameObject CupBkGameObject;
	public GameObject ShowCupObject;
	public GameObject ShowFailObject;
	public SimplifyShowNum UIShowAllCoinsNum;
	public Texture2D[] FinishContentDescribeTexture;
	public GameObject ShowFinishContentObject;
	
	public ShowNum ShowFinishTimeNum;
	public ShowNum ShowAllFinishTimmNum;
	public Texture[] FinishBigNumTexture;
	public GameObject FinishBigNumObject;
	public SimplifyShowNum ResultConisNum;
	
	public GameObject UIShowGetCoins;
	public GameObject UICountDownTips;
	public GameObject UIShowWrongTips;
	public MySingleTouchPointButton UIFinsihButtonContinueBtn;
    #endregion
	
	public GameObject UILastPlaceElimationTips;
	
	#region other
	private int finishGetConis;
	private int currentCoins;
	private float finishTime;
	public GameObject TimePoint;
	/// <summary>
	/// Countdown in seconds for the survival and elimination types. InitStartInfo resets it for
	/// each race type.
	/// </summary>
	private float remainTime = 50.0f;
	private int stuntNum;
	private int lastLap;
	/// <summary>
	/// Time.time at which the current lap began. The time race uses it to measure each lap.
	/// </summary>
	private float lapStartTime;

   	public GameObject propEffertObject;
	public GameObject fpsCounter;
    #endregion
	/// <summary>
	/// Layer index, not a mask. ResetAnimation shifts 1 by this amount to hide or show that layer
	/// on the camera.
	/// </summary>
	int motorLayer = 8;//LayerMask : 0x0000 0001 0000 0000
	/// <summary>
	/// Matches any character outside the printable ASCII range, space through tilde.
	/// ShowOnlineFinishName uses it to turn such characters in online names into '?'.
	/// </summary>
	string nameRegex= "[^ -~]";
	int elimationNum;
	
	/// <summary>
	/// Resets the identity mapping. Motor i sits in slot i with index i, and alreadyRecordTimeLap
	/// is -1 so the first reported lap, even lap 0, is recorded. It requires InitMotorLapInfo to
	/// have run first and always covers all six slots.
	/// </summary>
	void InitMotorRank()
	{
		for(int i=0;i<6;i++)
		{
			motorRaceData[i].motorId = i;
			motorRaceData[i].index = i;
			motorRaceData[i].alreadyRecordTimeLap=-1;
			currentMotorToRank[i] = i;
		}
	}
	
	void InitMotorLapInfo()
	{
		// Both arrays are fixed at six entries whatever the player count. The rank loops elsewhere
		// also run to 6.
		motorRaceData = new MotorLapInfo[6];
		currentMotorToRank = new int[6];
		for(int i=0;i<6;i++)
		{
			motorRaceData[i]=new MotorLapInfo();
		}
	}
		
	/// <summary>
	/// Finds the two tagged corner objects that frame the track. It caches the minimap mesh, its
	/// original UVs and its size, and sends the current track's window constants to the minimap
	/// material. FindWithTag has to find both tags, or the .transform calls fail.
	/// </summary>
	void InitMiniMap()
	{
		sceneCorner_TL = GameObject.FindWithTag("sceneCorner_TL").transform;
		sceneCorner_BR = GameObject.FindWithTag("sceneCorner_BR").transform;
		mapMesh = MiniMapGameObject.GetComponent<MeshFilter>().mesh;
		MiniMapMaterial=MiniMapGameObject.renderer.sharedMaterial;
		uvs1 = new Vector2[mapMesh.vertices.Length];
		uvs = new Vector2[mapMesh.vertices.Length];
		for (int i = 0;i < uvs1.Length; i++)
		{
		    uvs1[i] = mapMesh.uv[i];
		}
		planeSize = mapMesh.bounds.size;
		// Two scenes share one track entry. For example, scenes 2 and 3 both give cur = 1, and the
		// low bit picks the direction in InitSpawnPoints.
		int cur=GameManager.currentScence>>1;
		MiniMapMaterial.SetFloat("_XRLen",rx[cur]);
		MiniMapMaterial.SetFloat("_YRLen",ry[cur]);
		MiniMapMaterial.SetFloat("_XXen",xx[cur]);
		MiniMapMaterial.SetFloat("_YYen",yy[cur]);
	}
	
	/// <summary>
	/// Centres the minimap on the given transform. It maps the world position to 0..1 between the
	/// two corner objects, with the z axis flipped into texture y. It then remaps every UV into a
	/// window of size 2*xx by 2*yy around that point and turns the map by the transform's yaw.
	/// Example for cur 0 with the boat at (0.5, 0.5): s = (0, 0.1), e = (1, 0.9), so UV (0,0)
	/// becomes (0,0.1) and UV (1,1) becomes (1,0.9).
	/// </summary>
	void PlayerMiniPosition (Transform transform)
	{
		position=transform.position;
		float relativeXPos = (position.x - sceneCorner_TL.position.x) 
								/ (sceneCorner_BR.position.x - sceneCorner_TL.position.x);
		float relativeZPos = (position.z - sceneCorner_TL.position.z) 
								/ (sceneCorner_BR.position.z - sceneCorner_TL.position.z);

		float x = relativeXPos;
		// Texture v runs opposite to world z between the two corners, so the value is flipped.
		float y = 1f - relativeZPos;
		int cur = GameManager.currentScence >> 1;
		s.x = x - xx[cur];        
		s.y = y - yy[cur];
		
		e.x = x + xx[cur];
		e.y = y + yy[cur];
		
		// The window size is always 2*xx by 2*yy, for example 1.0 by 0.8 on track 0.
		float len = e.x - s.x;
		float len1 = e.y - s.y;
		
		MiniMapMaterial.SetFloat("_Xcenter",x);
		MiniMapMaterial.SetFloat("_Ycenter",y);
		
		
		for (int i = 0; i < uvs.Length; i++)
		{
		    // The remap always starts from the stored original UVs, not from last frame's values.
		    uvs[i] =  uvs1[i];
		    uv = uvs[i];
		    uv.x = uv.x * len + s.x;
		    uv.y = uv.y * len1 + s.y;
		    uvs[i] = uv;
		}
		mapMesh.uv = uvs;
		euler.x = 0;  
		euler.y = 0;  
		// The map quad turns about its own z axis by the boat's heading, so the map stays aligned
		// with the player's view.
		euler.z =  transform.eulerAngles.y;
		MiniMapGameObject.transform.localEulerAngles = euler;
		// The AI markers have to use the same centre and window as the map texture, so they are
		// placed right after it.
		CaluAIMiniMapPosition(x,y,s,e);
	}
	
	/// <summary>
	/// Places one flag per other motor on the minimap. Flags for the local player, for motors with
	/// no object (not spawned or eliminated) and for motors outside the visible window are hidden.
	/// The flag offset is the map-space distance from the centre divided by the window size and
	/// scaled to the plane's size, then negated. z is set to -1.5.
	/// </summary>
	void CaluAIMiniMapPosition(float x,float y,Vector2 s,Vector2 e)
	{
		float relativeXPos;
		float relativeZPos;
		float relativeX, relativeY;
		float scale;
		for(int i=0;i<6;i++)
		{
			if(GameManager.AllPlayer[i].motorObject==null || i==GameManager.myID)
			{
				AIGameObjectFlag[i].active = false;
				continue; 
			}
			position = GameManager.AllPlayer[i].motorObject.transform.position;
			relativeXPos=(position.x-sceneCorner_TL.position.x)/(sceneCorner_BR.position.x-sceneCorner_TL.position.x);
			relativeZPos=(position.z-sceneCorner_TL.position.z)/(sceneCorner_BR.position.z-sceneCorner_TL.position.z);
			
			float nx=relativeXPos;
			float ny=1-relativeZPos;
			int cur=GameManager.currentScence>>1;
			// A motor is drawn only when it lies within the half-window (xx, yy) of the centre,
			// which is what the scrolled texture shows.
			if(Mathf.Abs(nx-x)<xx[cur] && Mathf.Abs(ny-y)<yy[cur])
			{
				scale=Mathf.Abs(nx-x)*rx[cur]> Mathf.Abs(ny-y)*ry[cur]? Mathf.Abs(nx-x)*rx[cur]:Mathf.Abs(y-y)*rx[cur];
				scale=1-scale;
				relativeX = (x - nx)/(e.x-s.x)*planeSize.x;
				relativeY = (y - ny)/(e.y-s.y)*planeSize.y;
				AIGameObjectFlag[i].transform.localPosition = new Vector3 (-relativeX, -relativeY, -1.5f);
				AIGameObjectFlag[i].active = true;
			
			}else{
				AIGameObjectFlag[i].active = false;
			}
					
		}
	}
	
	public static bool isDialogState=false;

	/// <summary>
	/// Scene setup that must run before any motor is spawned. The spawn points and lap arrays it
	/// builds are read by SpawnMotor and by SetCarRaceProgress. The in-race UI stays hidden until
	/// the play state turns it on.
	/// </summary>
	void rAwake()
	{
		UIPopUp.isPop = false;
		lookMotorCamera = Camera.mainCamera;
		DeactiveGameInUI();
		InitSpawnPoints();
		InitMiniMap();
		InitMotorLapInfo();
		InitMotorRank();
		GameState.SetCurrentState(GameState.State.NULL);
	}
	

	/// <summary>
	/// Collects RaceSpawn1..RaceSpawn6 in order. On odd scene numbers the track runs the other way,
	/// so every point is turned 180 degrees and grid slots 0&lt;-&gt;4 and 1&lt;-&gt;5 are swapped.
	/// For scene 3, for example, playerStartPosition 0 then starts at the object named RaceSpawn5.
	/// </summary>
	void InitSpawnPoints()
	{
		spawnPoints = new Transform[6];
		for (int i = 0; i < 6; i++) 
		{
			spawnPoints [i] = GameObject.Find("RaceSpawn" + (i + 1).ToString()).transform;	
		}
		
		if((GameManager.currentScence&1) == 1)
		{
			for(int i = 0; i < 6; i++) 
			{
				spawnPoints[i].transform.Rotate(new Vector3(0.0f, 180.0f, 0.0f));
			}
			Transform temp;
			temp = spawnPoints[0];
			spawnPoints[0] = spawnPoints[4];
			spawnPoints[4] = temp;
			
			temp = spawnPoints[1];
			spawnPoints[1] = spawnPoints[5];
			spawnPoints[5] = temp;
		}
	}
	
	/// <summary>
	/// Creates a boat for each player at the spawn slot from GameManager.playerStartPosition and
	/// links its control and buoyancy scripts into GameManager.AllPlayer. Online, every boat gets
	/// the shared performance table and is marked remote AI, then the local one (myID) is switched
	/// back to local control. Offline, player 0 comes from SpwanPlayerMotor and the rest use the AI
	/// performance table. The main camera then follows the myID boat.
	/// </summary>
	void SpawnMotor()
	{
		if(GameMode.GetCurrentGameMode() == GameMode.GAMEMODE.ONLINE)
		{
			for(int i = 0; i < GameManager.numPlayers; i++)
			{
				GameManager.AllPlayer[i].motorObject 
				= Instantiate(GameManager.motorPrefabObjects[GameManager.AllPlayer[i].motorType], spawnPoints[GameManager.playerStartPosition[i]].position,spawnPoints[GameManager.playerStartPosition[i]].rotation) as GameObject;
				
				GameManager.AllPlayer[i].motorObject.name = "motor" + i.ToString();
				MotorBoatControl script;
				script = GameManager.AllPlayer[i].motorObject.GetComponent<MotorBoatControl>();
				GameManager.AllPlayer[i].buoyancyControlScripts = GameManager.AllPlayer[i].motorObject.GetComponent<BuoyancyControl>();
				script.SetPlayerID(i);
				script.SetMotorPerformanceParameter(GameManager.currentMotorPerformaceParameter[GameManager.AllPlayer[i].motorPerformanceID]);
				GameManager.AllPlayer[i].motorBoatControlScripts = script;
				GameManager.AllPlayer[i].motorBoatControlScripts.isAI = true;
				GameManager.AllPlayer[i].motorBoatControlScripts.isOnline = true;
				GameManager.AllPlayer[i].motorBoatControlScripts.isRemote = true;
			}	
			// The loop marks every boat as a remote AI, so only the local player's entries are
			// reset here.
			GameManager.AllPlayer[GameManager.myID].motorBoatControlScripts.isRemote = false;
			GameManager.AllPlayer[GameManager.myID].motorBoatControlScripts.isAI = false;
		}
		else
		{
			SpwanPlayerMotor();
			for(int i = 1; i < GameManager.numPlayers; i++)
			{
				GameManager.AllPlayer[i].motorObject 
				= Instantiate(GameManager.motorPrefabObjects[GameManager.AllPlayer[i].motorType], spawnPoints[GameManager.playerStartPosition[i]].position,spawnPoints[GameManager.playerStartPosition[i]].rotation) as GameObject;
				
				GameManager.AllPlayer[i].motorObject.name = "motor" + i.ToString();
				MotorBoatControl script;
				script = GameManager.AllPlayer[i].motorObject.GetComponent<MotorBoatControl>();
				GameManager.AllPlayer[i].buoyancyControlScripts = GameManager.AllPlayer[i].motorObject.GetComponent<BuoyancyControl>();
				script.SetPlayerID(i);
				script.SetMotorPerformanceParameter(GameManager.aiMotorPerformanceParameter[GameManager.AllPlayer[i].motorPerformanceID]);
				GameManager.AllPlayer[i].motorBoatControlScripts = script;
				GameManager.AllPlayer[i].motorBoatControlScripts.isAI = true;
				GameManager.AllPlayer[i].motorBoatControlScripts.isOnline = false;
			}
			GameManager.AllPlayer[GameManager.myID].motorBoatControlScripts.isAI = false;
		}
		
		CarSmoothFollow cameraController = Camera.mainCamera.GetComponent<CarSmoothFollow> ();
		playerMotorObject = GameManager.AllPlayer[GameManager.myID].motorObject;
		cameraController.target =playerMotorObject.transform;
		cameraController.MotorBoatControlScript=GameManager.AllPlayer[GameManager.myID].motorBoatControlScripts;
		cameraController.parentRigidbody=playerMotorObject.rigidbody;
	}
	
	/// <summary>
	/// Spawns player 0 with the player performance table. Its isAI and isOnline flags are left as
	/// the prefab sets them.
	/// </summary>
	void SpwanPlayerMotor()
	{
		GameManager.AllPlayer[0].motorObject 
		= Instantiate(GameManager.motorPrefabObjects[GameManager.AllPlayer[0].motorType], spawnPoints[GameManager.playerStartPosition[0]].position,spawnPoints[GameManager.playerStartPosition[0]].rotation) as GameObject;
		
		GameManager.AllPlayer[0].motorObject.name = "motor0";
		MotorBoatControl script;
		script = GameManager.AllPlayer[0].motorObject.GetComponent<MotorBoatControl>();
		GameManager.AllPlayer[0].buoyancyControlScripts = GameManager.AllPlayer[0].motorObject.GetComponent<BuoyancyControl>();
		script.SetPlayerID(0);
		script.SetMotorPerformanceParameter(GameManager.currentMotorPerformaceParameter[GameManager.AllPlayer[0].motorPerformanceID]);
		GameManager.AllPlayer[0].motorBoatControlScripts = script;
	}
	
	/// <summary>
	/// Called with a player's progress. It writes the new progress into that player's current slot,
	/// re-sorts the active slots and rebuilds both rank maps. currentLap &gt; lapNum - 1 means the
	/// player has passed the last lap. For lapNum 3, that is currentLap 3.
	/// </summary>
	public void SetCarRaceProgress(int playerId, int currentLap, int currentPoint, float distance,float showdistance )
	{
		int rank = currentMotorToRank[playerId];
		
		motorRaceData[rank].distance = distance;          
		motorRaceData[rank].currentLap = currentLap;
		motorRaceData[rank].currentPoint = currentPoint;
		
	
		// Keeps the highest lap ever reported, so a lower lap reported later cannot lower it.
		motorRaceData[rank].alreadyRecordTimeLap =motorRaceData[rank].alreadyRecordTimeLap<currentLap? currentLap:motorRaceData[rank].alreadyRecordTimeLap;
		
		// Sorts only the first numPlayers entries, using MotorLapInfo's own comparison. Slots
		// beyond that count keep their order.
		Array.Sort(motorRaceData, 0, GameManager.numPlayers);
		
		// Runs over all six slots so that the inactive entries also keep a valid reverse map and
		// index.
		for(int j=0;j<6;j++)
		{
			currentMotorToRank[motorRaceData[j].motorId] = j;
			motorRaceData[j].index = j;
		}
		
		// Set Online Finish State
		if(GameMode.GetCurrentGameMode() == GameMode.GAMEMODE.ONLINE)
		{
			// When any online player finishes, every player is marked finished at its current
			// rank. finishTime is taken from showdistance, and the state moves to the finish
			// buffer.
			if(currentLap > GameManager.lapNum - 1)
			{
				rank = currentMotorToRank[playerId];
				if(!GameManager.AllPlayer[playerId].isFinish)
				{
					// Only the first pass sets finishTime, because later reports from the same
					// player find isFinish already true.
					GameManager.AllPlayer[playerId].finishTime = Time.realtimeSinceStartup - startTime;
				}
				GameManager.AllPlayer[playerId].isFinish = true;
				GameManager.AllPlayer[playerId].rank = rank;
				
				GameManager.AllPlayer[playerId].motorBoatControlScripts.IsRaceFinish = true;
				GameManager.AllPlayer[playerId].motorBoatControlScripts.isAI = true;
				
				// Recaculate Other players
				motorRaceData[rank].distance = distance - (GameManager.numPlayers - rank)*100.0f;
				
				for(int i = 0; i < GameManager.numPlayers;i++)
				{
					rank = currentMotorToRank[i]; 
					if(i == GameManager.myID)
					{
						// Online the grade is the local player's raw rank. EnterOnlineFinishInfo
						// uses it to index rewardConis.
						finishGradeValue = rank;
					}
					
					GameManager.AllPlayer[i].isFinish = true;
					GameManager.AllPlayer[i].rank = rank;
					GameManager.AllPlayer[i].finishTime = motorRaceData[rank].showdistance;
					
					GameManager.AllPlayer[i].motorBoatControlScripts.IsRaceFinish = true;
					GameManager.AllPlayer[i].motorBoatControlScripts.isAI = true;
					
					// Recaculate Other players
					motorRaceData[rank].distance = distance - (GameManager.numPlayers - rank)*100.0f;
				}
				GameState.SetCurrentState(GameState.State.GAME_FINISH_BUFFER_STATE);
			}
			// Uses the slot after the sort, so the value goes to this player's current entry.
			motorRaceData[currentMotorToRank[playerId]].showdistance = showdistance ;
		}
		else if(RaceType.GetCurrentRaceType()==RaceType.RACETYPE.RACING_TYPE &&  currentLap > GameManager.lapNum-1 )
		{
			// Offline race finish. The finisher's stored distance and lap are shifted by amounts
			// that depend on its rank, which moves its place in later sorts. For 4 players, rank 0
			// gains 8 laps and rank 3 gains 5. Only the local player's finish ends the race.
			rank = currentMotorToRank[playerId];
			GameManager.AllPlayer[playerId].motorBoatControlScripts.IsRaceFinish = true;
			GameManager.AllPlayer[playerId].motorBoatControlScripts.isAI = true;
			
			// Recaculate Other players
			motorRaceData[rank].distance = distance - (GameManager.numPlayers - rank)*100.0f;
			motorRaceData[rank].currentLap+=4+GameManager.numPlayers -rank;
			
			if(playerId==GameManager.myID)
			{
				finishValue = currentMotorToRank[GameManager.myID];
				finishGradeValue =GetGrade(finishValue,false);
				
				GameState.SetCurrentState(GameState.State.GAME_FINISH_BUFFER_STATE);
			}	
		}
	}
	
	/// <summary>
	/// Resets the timers and countdowns. Update calls it every frame during the ready-go state and
	/// again on entering play, so an offline startTime counts from when play begins. Online,
	/// startTime comes from the synchronised start in Update.
	/// </summary>
	void InitStartInfo()
	{
		if(GameMode.GetCurrentGameMode() != GameMode.GAMEMODE.ONLINE)
		{
			startTime = Time.time;
		}
		lapStartTime=startTime;
		lastLap=0;
		remainTime = 15.0f;
		elimationNum=0;
		
		if(RaceType.GetCurrentRaceType() == RaceType.RACETYPE.SURVIVAL_TYPE)
		{
			remainTime = GameManager.GetElimationTime();
			this.TimePoint.SetActiveRecursively(true);
		}
		else if(RaceType.GetCurrentRaceType() == RaceType.RACETYPE.ELIMINATE_TYPE)
		{
			remainTime = 30.0f;
		}
		
		// Starts the engine, splash and collision sounds at zero volume.
		AudioController.playSoundVolumeAndPitch(AUDIO_NAME.MotorEngine, 0.0f, 0.0f);
		AudioController.playSoundVolume(AUDIO_NAME.MotorSplashWater, 0.0f);
		AudioController.playSoundVolume(AUDIO_NAME.MotorColide, 0.0f);
	}
	
	void InitOnlineStartInfo()
	{
		if(GameMode.GetCurrentGameMode() == GameMode.GAMEMODE.ONLINE)
		{
		}
	}
	
	/// <summary>
	/// Order matters. rAwake builds the spawn points and lap arrays that SpawnMotor needs, and
	/// SpawnMotor creates the boats the later states use. Online play waits in the time-sync state.
	/// Offline play starts with the intro look state.
	/// </summary>
	void Start ()
	{
		rAwake();
		SpawnMotor();
		InitStartInfo();
		AndroidManger.DisableFeatureView();
		AudioController.playSound(AUDIO_NAME.Music_Menu);	
		Screen.sleepTimeout=SleepTimeout.NeverSleep;
		if(GameMode.GetCurrentGameMode() == GameMode.GAMEMODE.ONLINE)
		{
			GameState.SetCurrentState(GameState.State.GAMR_TIME_SYS_STATE);
			AndroidManger.FlurrySend(GameMode.GetCurrentGameMode().ToString());
			Camera.mainCamera.animation.Stop();
		}
		else
		{
			GameState.SetCurrentState(GameState.State.GAME_START_LOOK_STATE);
		}
	}
		
	/// <summary>
	/// Refreshes the HUD every play frame. It also runs the per-race-type finish checks through
	/// CheckIsFinishAndShowInfo. Laps are shown 1-based. The elimination type and help mode show
	/// only the current lap. The others show current/total, with the current lap clamped to lapNum.
	/// </summary>
	void ShowPlayInfo()
	{
		CheckIsFinishAndShowInfo();
		ShowSpeed();
		int playerLap = motorRaceData[currentMotorToRank[GameManager.myID]].currentLap + 1;
		if(RaceType.GetCurrentRaceType() == RaceType.RACETYPE.ELIMINATE_TYPE || GameMode.GetCurrentGameMode() == GameMode.GAMEMODE.HELP)
		{
			ShowLapInfoNum.ShowNum(playerLap,GameInUIShowNum.NumberAlignment.Left);
		}
		else
		{
			playerLap = Mathf.Clamp(playerLap,0,GameManager.lapNum);
			
			ShowLapInfoNum.ShowNum(GameManager.lapNum,GameInUIShowNum.NumberAlignment.Left);
		}
		ShowCurrentLapNum.ShowNum(playerLap,GameInUIShowNum.NumberAlignment.Right);
				
		ShowNowPositionNum.ShowNum(currentMotorToRank[GameManager.myID]+1,GameInUIShowNum.NumberAlignment.Right);		
		ShowPositionInfoNum.ShowNum(GameManager.numPlayers,GameInUIShowNum.NumberAlignment.Left);
	}
	
	private string twozero="00";
	/// <summary>
	/// Converts m/s to km/h (×3.6), rounds up and pads to three digits. For example, 7 becomes
	/// "007" and 42 becomes "042".
	/// </summary>
	void ShowSpeed()
	{
		currentSpeed = Mathf.CeilToInt(playerMotorObject.rigidbody.velocity.magnitude * 3.6f);
		sb.Remove(0,sb.Length);
		
		if(currentSpeed<10)
		{
			sb.Append(twozero);
		}
		else if(currentSpeed<100)
		{
			sb.Append(0);
		}
		sb.Append(currentSpeed);
		
		ShowSpeedShowNum.ShowNum(sb,GameInUIShowNum.NumberAlignment.Right);
	}
	
	int flashNum = 0;
	
	/// <summary>
	/// Restarts a blink of the motor layer on the main camera. The first toggle comes after 0.2 s
	/// and each next one 0.15 s later.
	/// </summary>
	public void MotorCrashReset()
	{   
		flashNum = 0;
		CancelInvoke("ResetAnimation");
		InvokeRepeating("ResetAnimation", 0.2f, 0.15f);
	}

	/// <summary>
	/// Odd counts hide the motor layer and even counts show it. The last toggle, on count 10, shows
	/// it, and count 11 stops the repeat, so the motors always end up visible.
	/// </summary>
	void ResetAnimation()
	{
		flashNum ++;
		if(flashNum > 10)
		{
			CancelInvoke("ResetAnimation");
			flashNum = 0;
			return;
		}

	    if((flashNum&1)==1)
		{
			lookMotorCamera.cullingMask &=  ~(1<<motorLayer);
		}
		else
		{
			lookMotorCamera.cullingMask |=  (1<<motorLayer);
		}
	}
	
	bool isActive = false;
	bool isStart = false;
	/// <summary>
	/// isStart makes repeated true or false calls idempotent, so the blink repeat is started or
	/// stopped only once per change.
	/// </summary>
	public void SetWrongDirectionTips(bool isTips)
	{
		if(isTips)
		{
			if(!isStart)
			{
				isActive = true;
				isStart = true;
				UIShowWrongTips.SetActiveRecursively(true);
				InvokeRepeating("WrongDirectionAnim", 0.4f, 0.4f);
			}
		}
		else
		{
			if(isStart)
			{
				isStart = false;
				UIShowWrongTips.SetActiveRecursively(false);
				CancelInvoke("WrongDirectionAnim");
			}
		}
	}
	
	/// <summary>
	/// Each call flips the tip's visibility, giving a 0.4 s blink.
	/// </summary>
	void WrongDirectionAnim()
	{
		isActive = !isActive;
		UIShowWrongTips.SetActiveRecursively(isActive);
	}
	
	/// <summary>
	/// Returns the first of three thresholds in GameManager.needValue that getValue meets, checking
	/// indices 0 to 2 in order, or 3 if none is met. isGreater picks &gt;= for scores where more is
	/// better (remaining time). Otherwise it uses &lt;=, as for ranks and lap times.
	/// </summary>
	int GetGrade(float getValue, bool isGreater)
	{
		for(int i = 0; i < 3; i++)
		{
			if(isGreater)
			{
				if(getValue >= GameManager.needValue[i])
				{
					return i;
				}
			}
			else
			{
				if(getValue <= GameManager.needValue[i])
				{
					return i;
				}
			}
		}
		return 3;
	}
	
	public void AddRemainTime()
	{
		remainTime += GameManager.GetElimationAddTime();
		UICountDownTips.active = false;
	}
	
	/// <summary>
	/// Runs the timer display and finish test for the current mode and race type. Each finish path
	/// sets finishValue and finishGradeValue, switches the local boat to AI and enters the
	/// finish-buffer state.
	/// </summary>
	void CheckIsFinishAndShowInfo()
	{
		switch(GameMode.GetCurrentGameMode())
		{
		case GameMode.GAMEMODE.CAREER:
		case GameMode.GAMEMODE.QUICKRACE:
			switch(RaceType.GetCurrentRaceType())
			{
				case RaceType.RACETYPE.TIME_TYPE:
					ShowPlayTime(Time.time - startTime);
				// A lap counter higher than lastLap means a lap has just been completed. Its time
				// is measured from lapStartTime and kept if it is the best so far.
				int playerLap=motorRaceData[currentMotorToRank[GameManager.myID]].currentLap;
				if(lastLap<playerLap)
				{
					if(Time.time-lapStartTime<playerBestTime)
					{
						playerBestTime=Time.time-lapStartTime;
						ShowPlayBestTime(playerBestTime);
					}
					lapStartTime=Time.time;
					lastLap=playerLap;
					
				}
				// The time race is graded on the best single lap, not on the total time.
				if(playerLap >= GameManager.lapNum)
				{
					finishValue = playerBestTime;
					finishGradeValue =GetGrade(finishValue,false);
					GameManager.AllPlayer[GameManager.myID].motorBoatControlScripts.IsRaceFinish = true;	
					GameManager.AllPlayer[GameManager.myID].motorBoatControlScripts.isAI = true;
					GameState.SetCurrentState(GameState.State.GAME_FINISH_BUFFER_STATE);
				}
				break;
			case RaceType.RACETYPE.RACING_TYPE:
				ShowPlayTime(Time.time - startTime);
				break;
			case RaceType.RACETYPE.SURVIVAL_TYPE:
				ShowPlayTime(remainTime);
				remainTime -= Time.deltaTime;
				playerLap=motorRaceData[currentMotorToRank[GameManager.myID]].currentLap;
				// Ends the run when the laps are done or the clock runs out. A timeout stores -10,
				// below any real remaining time (which is clamped at 0), so it grades against the
				// thresholds with >= as a lower score than any finish.
				if(playerLap >= GameManager.lapNum||remainTime<=0)
				{
					if(remainTime<0)
						remainTime=0;
					ShowPlayTime(remainTime);
					if(playerLap>=GameManager.lapNum)
					{
						finishValue=remainTime;
					}else{
						finishValue=-10.0f;
					}
					
					finishGradeValue =GetGrade(finishValue,true);
					GameManager.AllPlayer[GameManager.myID].motorBoatControlScripts.IsRaceFinish = true;	
					GameManager.AllPlayer[GameManager.myID].motorBoatControlScripts.isAI = true;
					UICountDownTips.active=false;
					GameState.SetCurrentState(GameState.State.GAME_FINISH_BUFFER_STATE);	
				}else if(remainTime <= 6.0f && remainTime>=3)
				{
					if(!UICountDownTips.active)
					UICountDownTips.active=true;
				}
				break;
			case RaceType.RACETYPE.MOTION_TYPE:
				ShowPlayTime(Time.time - startTime);
				// Reads player 0's lap, not myID's.
				playerLap=motorRaceData[currentMotorToRank[0]].currentLap;
				if(playerLap >= GameManager.lapNum)
				{
					finishValue = stuntNum;
					finishGradeValue = 0;
					GameState.SetCurrentState(GameState.State.GAME_FINISH_BUFFER_STATE);
				}

				break;
			case RaceType.RACETYPE.ELIMINATE_TYPE:
				ShowPlayTime(remainTime);
				remainTime -= Time.deltaTime;
				// The clock restarts after each knockout, 5 seconds shorter each time but never
				// under 15. After the 1st knockout it is 25, after the 2nd 20, and from the 3rd on
				// 15.
				if(remainTime < 10)
				{
					if(remainTime <= 0.0f)
					{
						KonckoutPlayer();
						elimationNum++;
						remainTime = Mathf.Clamp(30 - 5*elimationNum,15,30);

					}
					else if(remainTime <= 6.0f && remainTime >= 3f)
					{
						if(!UICountDownTips.active)
						UICountDownTips.active = true;
					}
				}
				break;
			default:
				break;
			}
			break;
		case GameMode.GAMEMODE.ONLINE:
			ShowPlayTime(Time.realtimeSinceStartup - startTime);
			break;
		case GameMode.GAMEMODE.HELP:
			ShowPlayTime(Time.time - startTime);
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// Takes the motor in the last active slot. If it is the local player, or it is also at rank 0
	/// (only one racer left), the race ends: everyone ahead of it is marked finished and player 0's
	/// rank is graded. Otherwise numPlayers shrinks so later sorts leave its slot out, and its boat
	/// is destroyed. With one racer left that ends the race, otherwise the last-place tip blinks.
	/// </summary>
	void KonckoutPlayer()
	{
		int lastPlayerId = motorRaceData[GameManager.numPlayers - 1].motorId;
		if(currentMotorToRank[lastPlayerId] == 0 || lastPlayerId == GameManager.myID)
		{
			GameManager.AllPlayer[lastPlayerId].motorBoatControlScripts.IsRaceFinish = true;
			GameManager.AllPlayer[lastPlayerId].motorBoatControlScripts.isAI = true;
			
				
				
				for(int i = 0; i < currentMotorToRank[lastPlayerId]; i++)
				{
					GameManager.AllPlayer[motorRaceData[i].motorId].motorBoatControlScripts.IsRaceFinish = true;
					GameManager.AllPlayer[motorRaceData[i].motorId].motorBoatControlScripts.isAI = true;
				}
				finishValue = currentMotorToRank[0];
				finishGradeValue = GetGrade(finishValue, false);
				GameState.SetCurrentState(GameState.State.GAME_FINISH_BUFFER_STATE);
			
		}
		else
		{
			GameManager.numPlayers--;
			// After this the entry's motorObject reads as null to Unity, so the minimap hides its
			// flag.
			Destroy(GameManager.AllPlayer[lastPlayerId].motorObject);
			
			if(GameManager.numPlayers == 1)
			{
				GameManager.AllPlayer[0].motorBoatControlScripts.IsRaceFinish = true;
				GameManager.AllPlayer[0].motorBoatControlScripts.isAI = true;
				
				finishValue = currentMotorToRank[0];
				finishGradeValue = GetGrade(finishValue, false);
				GameState.SetCurrentState(GameState.State.GAME_FINISH_BUFFER_STATE);
			}
			else
			{
				StartCoroutine(ShowTipsAnim(2.5f, UILastPlaceElimationTips));
			}
		}
	}
	
	GameObject theTipsObject;
	/// <summary>
	/// Blinks the given object every 0.4 s for the given time and then leaves it hidden. Tips reads
	/// the object from the theTipsObject field, so only one blink can run at a time.
	/// </summary>
	IEnumerator ShowTipsAnim(float time, GameObject TipsObject)
	{
		theTipsObject = TipsObject;
		InvokeRepeating("Tips", 0, 0.4f);
		yield return new WaitForSeconds(time);
		CancelInvoke("Tips");
		theTipsObject.active = false;
	}
	
	void Tips()
	{
		theTipsObject.active = !theTipsObject.active;
	}
	
	string str=string.Empty;
	/// <summary>
	/// Counts the result coin display up by 50 each frame. It starts from the currentCoins field
	/// and stops at finishGetConis. For 120 coins it shows 50, 100, then 120 once 150 overshoots.
	/// Only then does the total shown change to GameManager.playerCoins.
	/// </summary>
	IEnumerator RollItemCoins()
	{ 
		while(true)
		{
			yield return null;
			currentCoins += 50;
			str = currentCoins.ToString();
			if(currentCoins > finishGetConis)
			{
				currentCoins = finishGetConis;
				str = currentCoins.ToString();
				ResultConisNum.show(str, 3, SimplifyShowNum.NumberAlignment.Right);
				ShowAllCoins(GameManager.playerCoins);
				break;
			}
			ResultConisNum.show(str, 3, SimplifyShowNum.NumberAlignment.Right);
		}
	}
	
	IEnumerator WaitForTimePlayAnimtion(float time, GameObject animObject)
	{
		yield return new WaitForSeconds(time);
		animObject.animation.Play();
	}
	
	/// <summary>
	/// Career only. Saves the grade, unlocks the next level in this topic if it isn't unlocked yet
	/// and the topic has one, and totals 3 minus grade over every level with a grade below 3. Then
	/// it checks topic thresholds from the highest down and saves the first one met. The analytics
	/// event is sent only if that topic was not unlocked before.
	/// </summary>
	void CheckUnlockLevel(int grade)
	{
		if(GameMode.GetCurrentGameMode() == GameMode.GAMEMODE.CAREER)
		{
			GameData.SaveLevelGrade(GameManager.currentTopic, GameManager.currentLevel, grade);
			int tempValue = GameData.ReadLevelUnlock(GameManager.currentTopic);
			if(tempValue <= GameManager.currentLevel && GameManager.currentLevel+1 < GameManager.careerModeLevel[GameManager.currentTopic])
			{
				GameData.SaveLevelUnlock(GameManager.currentTopic, GameManager.currentLevel + 1);
			}
			int tempNeedValue = 0;
			for(int i = 0; i < GameManager.CARRER_MAX_TOPIC; i++)
			{
				for(int j = 0; j < GameManager.careerModeLevel[i]; j++)
				{
					if(GameData.ReadLevelGetGrade(i, j) < 3)
					{
						tempNeedValue += (3 - GameData.ReadLevelGetGrade(i, j));
					}
				}
			}
			for(int j = GameManager.CARRER_MAX_TOPIC -1; j >-1; j--)
			{
				if(tempNeedValue >= GameManager.careerTopicUnlockNeedValue[j])
				{
					if(GameData.ReadTopicUnlock() < j)
					{
						AndroidManger.FlurrySend("Unlock_Topic_Num" + j.ToString());
					}
					GameData.SaveTopicUnlok(j);
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Enables Continue unless, in career mode, the next level is still locked. On a topic's last
	/// level, Continue stays enabled if the next topic is already unlocked.
	/// </summary>
	void CheckIsContinue()
	{
		UIFinsihButtonContinueBtn.setEnable(true);
		if(GameMode.GetCurrentGameMode() == GameMode.GAMEMODE.CAREER)
		{
			if(GameManager.currentLevel+1 > GameData.ReadLevelUnlock(GameManager.currentTopic))
			{
				if(GameManager.currentLevel == GameManager.careerModeLevel[GameManager.currentTopic] -1)
				{
					if(GameManager.currentTopic + 1 > GameData.ReadTopicUnlock())
					{
						UIFinsihButtonContinueBtn.setEnable(false);
					}
				}
				else
				{
					UIFinsihButtonContinueBtn.setEnable(false);
				}
			}
		}
	}

	void ShowAllCoins(int coins)
	{
		UIShowAllCoinsNum.show('$'+coins.ToString(), 8, SimplifyShowNum.NumberAlignment.Left);
	}

	/// <summary>
	/// Online results. The rank-based reward is added only for ranks 0 to 3. The new total is saved
	/// and shown at once, then the coin roll starts and the ranked finish list is filled.
	/// </summary>
	void EnterOnlineFinishInfo()
	{
		AudioController.playSound(AUDIO_NAME.GameOver);
		if( finishGradeValue < 4)
		{
			finishGetConis += GameManager.rewardConis[finishGradeValue];
		}
		DeactiveGameInUI();
		PauseUI.SetActiveRecursively(false);
		UIResults.SetActiveRecursively(true);
		UIResultInfo.SetActiveRecursively(false);
		UIFinsihButtonRestart.SetActiveRecursively(false);
		// The coin panel is moved to a fixed spot for the online layout.
		UIShowGetCoins.transform.position = new Vector3(0f, -0.1157193f, 0f);
		
		GameManager.playerCoins += finishGetConis;
		ShowAllCoins(GameManager.playerCoins);
		GameData.SaveConis(GameManager.playerCoins);
		
		StartCoroutine(RollItemCoins());
		ShowOnlineFinishInfo();
	}

	/// <summary>
	/// Writes each finished player's name and time into the row for its rank. Rows from numPlayers
	/// up to 3 are hidden, so the table holds at most four rows. Update calls this every frame
	/// while the online finish state is active.
	/// </summary>
	void ShowOnlineFinishInfo()
	{
		int lastRank = 0;
		int i = 0;
		Regex rgx = new Regex(nameRegex);
		for(i = 0; i < GameManager.numPlayers; i++)
		{
			int rank = GameManager.AllPlayer[i].rank;
			if(GameManager.AllPlayer[i].isFinish)  
			{
				if(rank > lastRank)
				{
					lastRank = rank; 
				}
				UIShowOnlineFinishName[rank].guiText.text = rgx.Replace(GameManager.AllPlayer[i].OnlineName, "?");						
				StyleTime(GameManager.AllPlayer[i].finishTime, ShowTimeOnlineFinishTime[rank]);
				// Overwrites the text StyleTime wrote just before with the finish time rounded up
				// to whole seconds.
				ShowTimeOnlineFinishTime[rank].show(Mathf.CeilToInt(GameManager.AllPlayer[i].finishTime).ToString(), 3, ShowNum.NumberAlignment.Right);
			}
		}
		for(i = GameManager.numPlayers; i < 4; i++)
		{
			UIShowOnlineFinishLine[i].SetActiveRecursively(false); 
			UIShowOnlineFinishRank[i].SetActiveRecursively(false);
			UIShowOnlineFinishName[i].SetActiveRecursively(false);
			UIShowOnlineFinishTime[i].SetActiveRecursively(false);
		}
	}

	/// <summary>
	/// Offline results. Grade 3 or more shows the fail panel with no reward. Grades 0 to 2 add the
	/// reward, update unlocks and show the matching cup. The old coin total is shown before the
	/// reward is added and saved, and RollItemCoins later shows the new one. The panel details then
	/// depend on the race type.
	/// </summary>
	void ShowFinishInfo()
	{
		AudioController.playSound(AUDIO_NAME.GameOver);
		DeactiveGameInUI();
		UIResults.SetActiveRecursively(true);
		UIOnLineResultInfo.SetActiveRecursively(false);
		AndroidManger.FlurrySend(GameMode.GetCurrentGameMode().ToString());
		if(finishGradeValue > 2)
		{
			ShowFailObject.SetActiveRecursively(true);
			ShowCupObject.SetActiveRecursively(false);
			CupBkGameObject.SetActiveRecursively(false);
			AndroidManger.FlurrySend("RANK_4");
		}
		else
		{
			AndroidManger.FlurrySend("RANK_"+finishGradeValue.ToString());
			finishGetConis += GameManager.rewardConis[finishGradeValue];
			CheckUnlockLevel(finishGradeValue);
			ShowFailObject.SetActiveRecursively(false);
			ShowCupObject.SetActiveRecursively(true);
			ShowCupObject.guiTexture.texture = CupTypeTexture[finishGradeValue];
			StartCoroutine(WaitForTimePlayAnimtion(0.5f, ShowCupObject));
		}
		CheckIsContinue();
		ShowAllCoins(GameManager.playerCoins);
		GameManager.playerCoins += finishGetConis;
		GameData.SaveConis(GameManager.playerCoins);
		// finishTime comes from FinishBuffer and startTime from the last InitStartInfo, so this is
		// the play time up to the finish buffer.
		StyleTime(finishTime - startTime, ShowAllFinishTimmNum);
		StartCoroutine(RollItemCoins());
		switch(RaceType.GetCurrentRaceType())
		{
		case RaceType.RACETYPE.TIME_TYPE:
			ShowFinishContentObject.guiTexture.texture = FinishContentDescribeTexture[0];
			FinishBigNumObject.SetActiveRecursively(false);
			StyleTime(playerBestTime, ShowFinishTimeNum);
			break;
		case RaceType.RACETYPE.RACING_TYPE:
			ShowFinishContentObject.guiTexture.texture = FinishContentDescribeTexture[1];
			int tempFinishValue = (int)finishValue;
			// finishValue is the 0-based rank, so rank 0 uses the big-number texture at index 1.
			FinishBigNumObject.guiTexture.texture = FinishBigNumTexture[tempFinishValue + 1];
			break;
		case RaceType.RACETYPE.SURVIVAL_TYPE:
			if(finishGradeValue < 3)
			{
				ShowFinishContentObject.guiTexture.texture = FinishContentDescribeTexture[2];
				FinishBigNumObject.SetActiveRecursively(false);
				StyleTime(finishValue, ShowFinishTimeNum);
			}
			else
			{
				ShowFinishContentObject.guiTexture.texture = FinishContentDescribeTexture[5];
				FinishBigNumObject.SetActiveRecursively(false);
			}
			break;
		case RaceType.RACETYPE.MOTION_TYPE:
			if(finishGradeValue < 2)
			{
				ShowFinishContentObject.guiTexture.texture = FinishContentDescribeTexture[3];
				tempFinishValue = (int)finishValue;
				// In the stunt type, finishValue is stuntNum and indexes the texture directly,
				// with no +1.
				FinishBigNumObject.guiTexture.texture = FinishBigNumTexture[tempFinishValue];
			}
			else
			{
				ShowFinishContentObject.guiTexture.texture = FinishContentDescribeTexture[5];
				FinishBigNumObject.SetActiveRecursively(false);
			}
			break;
		case RaceType.RACETYPE.ELIMINATE_TYPE:
			tempFinishValue = (int)finishValue;
			if(tempFinishValue < 3)
			{
				ShowFinishContentObject.guiTexture.texture = FinishContentDescribeTexture[4];
				FinishBigNumObject.guiTexture.texture = FinishBigNumTexture[tempFinishValue + 1];
			}
			else
			{
				ShowFinishContentObject.guiTexture.texture = FinishContentDescribeTexture[5];
				FinishBigNumObject.SetActiveRecursively(false);
			}
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Moves whole minutes out of seconds by repeated subtraction and returns the minute count. For
	/// 125 it returns 2 and leaves seconds at 5. Values under 60 return 0 unchanged.
	/// </summary>
	int SecondToMinute(ref int seconds)
	{
		int minutes = 0;
		while(seconds >= 60)
		{
			minutes++;
			seconds -= 60;
		}
		return minutes;
	}
	
	/// <summary>
	/// Formats a time as mm:ss:cc in the shared builder and writes it to the log.
	/// </summary>
	void Test(float time)
	{  
		if(time < 0){
			time = 0.0f;
		}
		int intQuotient = Mathf.FloorToInt(time);
		int intRemainder = Mathf.FloorToInt((time - intQuotient) * 100);
		int minutes = SecondToMinute(ref intQuotient);
		sb.Remove(0,sb.Length);
		sb.AppendFormat("{0:00}", minutes);
		sb.Append(':');
		intQuotient = intQuotient%100;
		sb.AppendFormat("{0:00}", intQuotient);
		sb.Append(':');
		sb.AppendFormat("{0:00}", intRemainder);
		Debug.Log (sb.ToString());
	}
		
	private string formate="{0:00}";
	/// <summary>
	/// Formats a time as mm:ss:cc into the given ShowNum. Negative times show as zero. For 125.5 s:
	/// 2 minutes, 5 seconds, 50 hundredths, shown as "02:05:50". After SecondToMinute the seconds
	/// are already under 60, so the %100 does not change them.
	/// </summary>
	void StyleTime(float time,ShowNum TimeShow)
	{
		if(time < 0){
			time = 0.0f;
		}
		int intQuotient = Mathf.FloorToInt(time);
		int intRemainder = Mathf.FloorToInt((time - intQuotient) * 100);
		int minutes = SecondToMinute(ref intQuotient);
		sb.Remove(0,sb.Length);
		sb.AppendFormat(formate, minutes);
		sb.Append(':');
		intQuotient = intQuotient%100;
		sb.AppendFormat(formate, intQuotient);
		sb.Append(':');
		sb.AppendFormat(formate, intRemainder);
		TimeShow.show(sb,3,ShowNum.NumberAlignment.Right);
	}
	
	/// <summary>
	/// Splits the time into minutes, seconds and hundredths and sends each part, padded to two
	/// digits, to its own widget. The shared builder is cleared before each part.
	/// </summary>
	void ShowPlayTime(float time)
	{
		if(time < 0){
			time = 0.0f;
		}
		int intQuotient = Mathf.FloorToInt(time);
		int intRemainder = Mathf.FloorToInt((time - intQuotient) * 100);
		int minutes = SecondToMinute(ref intQuotient);
		sb.Remove(0,sb.Length);
		if(minutes < 10)
		{
			sb.Append(0);
		}
		sb.Append(minutes);
		ShowTimeBig.ShowNum(sb,GameInUIShowNum.NumberAlignment.Right);
		sb.Remove(0,sb.Length);
		intQuotient = intQuotient%100;
		
		if(intQuotient < 10)
		{
			sb.Append(0);
		}
		sb.Append(intQuotient);
		ShowTimeCenter.ShowNum(sb,GameInUIShowNum.NumberAlignment.Left);
		sb.Remove(0,sb.Length);
		
		if(intRemainder < 10)
		{
			sb.Append(0);
		}
		sb.Append(intRemainder);
		ShowTimeSmall.ShowNum(sb,GameInUIShowNum.NumberAlignment.Left);
	}
	
	/// <summary>
	/// Same split as ShowPlayTime for the best-lap widgets, using new strings instead of the shared
	/// builder.
	/// </summary>
	void ShowPlayBestTime (float time)
	{
		if (time < 0) {
			time = 0.0f;
		}
		int intQuotient = Mathf.FloorToInt(time);
		int intRemainder = Mathf.FloorToInt ((time - intQuotient) * 100);
		int minutes = SecondToMinute (ref intQuotient);
		tempString = minutes.ToString ();
		if (tempString.Length < 2) {
			tempString = "0" + tempString;
		}
		ShowBestTimeBig.ShowNum (tempString, GameInUIShowNum.NumberAlignment.Right);
		tempString = intQuotient.ToString ();

		if(tempString.Length< 2){
			tempString="0"+tempString;
		}
		ShowBestTimeCenter.ShowNum(tempString,GameInUIShowNum.NumberAlignment.Left);
		tempString=intRemainder.ToString();
		if(tempString.Length< 2){
			tempString="0"+tempString;
		}
		ShowBestTimeSmall.ShowNum (tempString, GameInUIShowNum.NumberAlignment.Left);
	}
	
	/// <summary>
	/// Per-frame work for each state. Online, the sync state waits until GameManager.isStart is set
	/// and realtimeSinceStartup has reached a non-negative letStartTime, which then becomes
	/// startTime. Play updates the HUD and minimap. Escape pauses during play and the countdown,
	/// goes back out of the options or pause menus, and leaves the results screen unless a dialog
	/// is open.
	/// </summary>
	void Update ()
	{
		switch (GameState.GetCurrentState ()) {
		case GameState.State.GAMR_TIME_SYS_STATE:
			if (GameManager.isStart && Time.realtimeSinceStartup >= GameManager.letStartTime && GameManager.letStartTime >= 0) {
				startTime = (float)GameManager.letStartTime;
				GameState.SetCurrentState(GameState.State.GAME_PlAY_STATE);
			}
			break;
		case GameState.State.GAME_PlAY_STATE:
			ShowPlayInfo ();
			PlayerMiniPosition (GameManager.AllPlayer [GameManager.myID].motorObject.transform);
			if (Input.GetKeyDown (KeyCode.Escape) && !isDialogState) {//press Escape key to pause game
				GameInPauseButtonOnClick ();
			}
			break;
		case GameState.State.GAME_START_READ_GO_STATE:
			InitStartInfo ();
			InitOnlineStartInfo ();
			PlayerMiniPosition (GameManager.AllPlayer [GameManager.myID].motorObject.transform);
			if (Input.GetKeyDown (KeyCode.Escape)) {//press Escape key to pause game
				GameInPauseButtonOnClick ();
			}
			break;
		case GameState.State.GAME_PAUSE_STATE:
			if (Input.GetKeyDown (KeyCode.Escape)) {
				if (UIOptions.active) {
					UIOptionsBackBtnOnClick ();
				} else {
					UIResumeButtonOnClick ();
				}
			}
			break;
		case GameState.State.GAME_FINISH_STATE:
				if(GameMode.GetCurrentGameMode() == GameMode.GAMEMODE.ONLINE)
				{
				ShowOnlineFinishInfo();
			}
			if (!isDialogState) {
				if (Input.GetKeyDown (KeyCode.Escape)) {
					UIFinsihButtonExitOnClick ();
				}
				IsPopGetFiveStart ();
			}
				
			break;
		}
	}

	/// <summary>
	/// Puts the pickup effect on the ground behind the pickup. It casts down from 20 units behind
	/// it (its local -z) and 5 up, for up to 35 units on layer mask 16 (layer 4), and sets the
	/// effect 1 unit above the hit. With no hit it shows nothing. The particle size comes from the
	/// selected motor, and emission stops after 1 second.
	/// </summary>
	public void GetPropEffert(GameObject propObject, Transform motorTransform)
	{
		Vector3 pos = propObject.transform.position;
		pos += propObject.transform.TransformDirection(new Vector3(0f, 0f, -20f));
		pos.y += 5;
		int layerMask = 16;
		float maxDis = 35;
		RaycastHit hit;
		if(Physics.Raycast(pos, -Vector3.up, out hit, maxDis, layerMask))
		{
			pos = hit.point;
			pos.y += 1;
		}
		else
		{
			return;
		}
		propEffertObject.transform.position = pos;
		Vector3 euler  = propEffertObject.transform.eulerAngles; 
		euler.y = propObject.transform.eulerAngles.y;
		propEffertObject.transform.eulerAngles = euler;
		propEffertObject.particleEmitter.emit = true;
		propEffertObject.particleEmitter.minSize = PropMinSize[GameManager.currentSelectMotor];
		propEffertObject.particleEmitter.maxSize = PropMaxSize[GameManager.currentSelectMotor];
		StartCoroutine(ClosePropEffect(1.0f));
	}
	/// <summary>
	/// Ten entries each, indexed by GameManager.currentSelectMotor, so that value must be below 10.
	/// </summary>
	private int[] PropMinSize = new int[]{2,3,3,3,4,4,5 ,5,5,5};
	private int[] PropMaxSize = new int[]{3,4,4,4,5,5,6 ,6,6,6};
	IEnumerator ClosePropEffect(float time)
	{
		yield return new WaitForSeconds(time);
		propEffertObject.particleEmitter.emit = false;
	}

	/// <summary>
	/// Opens dialog type 8 once the rate flag is unset and topic 0's unlock value is above 1.
	/// isDialogState stops Update from calling this again and blocks Escape while the dialog is up.
	/// </summary>
	void IsPopGetFiveStart()
	{
		if(!GameData.ReadRate() && GameData.ReadLevelUnlock(0) >1)
		{
 			OpenDialog(8);
			isDialogState = true;
		}
	}
	
	/// <summary>
	/// Records the finish moment and plays the local boat's win or lose animation. Online, every
	/// rank but the last wins: with 4 players, ranks 0 to 2 win. Offline, grades 0 to 2 win. The
	/// results state follows after 1 second.
	/// </summary>
	void FinishBuffer()
	{
		finishTime = Time.time;
		if(GameMode.GetCurrentGameMode() == GameMode.GAMEMODE.ONLINE)
		{
			if(finishGradeValue < GameManager.numPlayers - 1)
			{
				GameManager.AllPlayer[GameManager.myID].motorObject.animation.Play("win");
			}
			else
			{
				GameManager.AllPlayer[GameManager.myID].motorObject.animation.Play("lose");
			}
		}
		else 
		{
			if(finishGradeValue < 3)
			{
				GameManager.AllPlayer[GameManager.myID].motorObject.animation.Play("win");
			}
			else
			{
				GameManager.AllPlayer[GameManager.myID].motorObject.animation.Play("lose");
			}
		}
		Invoke("WatiGoFinishState", 1);
	}
	
	void WatiGoFinishState()
	{
		GameState.SetCurrentState(GameState.State.GAME_FINISH_STATE);
	}
	

	GameObject UIHelp;
	/// <summary>
	/// In help mode, each call destroys the help UI if it exists and creates it otherwise.
	/// </summary>
	void TestHelpMode()
	{
		if(GameMode.GetCurrentGameMode() == GameMode.GAMEMODE.HELP)
		{
			if(UIHelp != null)
			{
				Destroy(UIHelp);
			}
			else
			{
				UIHelp = Instantiate(Resources.Load("UIHelp")) as GameObject;
			}
		}
	}
	
	GameObject UIWait;
	/// <summary>
	/// Blocks menu and button input and records the dialog type. The UIWait prefab is created only
	/// if none exists yet.
	/// </summary>
	void OpenDialog(int dialogType)
	{
		MainScenceManger.isNoResponse = true;
		MySingleTouchPointButton.isDialogState = true;
		GameManager.dialogType = dialogType;
		if(UIWait == null)
		{
			UIWait = Instantiate(Resources.Load("UIWait")) as GameObject;
		}
	}
	
	void CloseDialog()
	{
		if(UIWait != null)
		{
			Destroy(UIWait);
		}
		MainScenceManger.isNoResponse = false;
		MySingleTouchPointButton.isDialogState = false;
		
	}
	
	/// <summary>
	/// Online, every boat but the local one is made kinematic with gravity off, so physics does not
	/// move them locally.
	/// </summary>
	void OnlineRigidbodySetting()
	{
		if(GameMode.GetCurrentGameMode() == GameMode.GAMEMODE.ONLINE)
		{
			for(int i = 0; i < GameManager.numPlayers; i++)
			{
				if(i != GameManager.myID)
				{
					GameManager.AllPlayer[i].motorObject.rigidbody.useGravity = false;
					GameManager.AllPlayer[i].motorObject.rigidbody.isKinematic = true;
				}
			}
		}
	}

	/// <summary>
	/// Entry actions for each state. Sync sends the peer time and opens the waiting dialog. Play
	/// closes it, shows the HUD, resets the timers and, online, sets up the remote rigidbodies.
	/// Ready-go starts the countdown. The finish buffer stops the wrong-way tip and starts
	/// FinishBuffer. Finish shows the result screen for the mode and stops all sounds.
	/// </summary>
	public void EnterState( GameState.State state)
	{
		switch(state)
		{
		case GameState.State.GAMR_TIME_SYS_STATE:
			GameManager.SendSysPeerTime();

			OpenDialog(5);
			break;
		case GameState.State.GAME_PlAY_STATE: 
			// The FPS counter is shown only offline and only while the fps-tips flag is unset.
			if(!GameData.ReadFpsTips() && GameMode.GetCurrentGameMode() != GameMode.GAMEMODE.ONLINE)
			{
				fpsCounter.active = true;
			}

			if(GameMode.GetCurrentGameMode() == GameMode.GAMEMODE.ONLINE)
			{
				GameManager.OnlineInit();
				OnlineRigidbodySetting();
			}
			
			CloseDialog();
			ActiveGameInUI();
			InitStartInfo();
			InitOnlineStartInfo();
			TestHelpMode();
			break;
		case GameState.State.GAME_START_READ_GO_STATE:
			GameManager.readyGoStateStartTime = Time.time;
			CountDownNew.SetActiveRecursively(true);
			break;
		case GameState.State.GAME_PAUSE_STATE:
			AudioController.pauseSounds();
			break;
		case GameState.State.GAME_FINISH_BUFFER_STATE:
			SetWrongDirectionTips(false);
			FinishBuffer();
			GameManager.ClearList();
			break;
		case GameState.State.GAME_FINISH_STATE:
			AndroidManger.IsShowFullScreen();
			AndroidManger.showFeatureView(1);
			if(GameMode.GetCurrentGameMode() == GameMode.GAMEMODE.ONLINE)
			{
				EnterOnlineFinishInfo();
			}
			else
			{
				ShowFinishInfo();
			}
			AudioController.stopAllSounds();
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Hides the minimap, UI camera and both in-race HUD roots together. ActiveGameInUI shows them
	/// again.
	/// </summary>
	void DeactiveGameInUI()
	{
		MiniMapGameObject.SetActiveRecursively(false);
		UICamera.SetActiveRecursively(false);
		GameInUI2D.SetActiveRecursively(false);
		GameInUI3D.SetActiveRecursively(false);
	}
	void ActiveGameInUI()
	{
		MiniMapGameObject.SetActiveRecursively(true);
		UICamera.SetActiveRecursively(true);
		GameInUI2D.SetActiveRecursively(true);
		GameInUI3D.SetActiveRecursively(true);
		// The best-lap panel is kept only for the time race type.
		if(RaceType.GetCurrentRaceType() != RaceType.RACETYPE.TIME_TYPE)
		{
			BestTimeShowObj.SetActiveRecursively(false);
		}
	}
	
	/// <summary>
	/// Moves the pause panel out to x = -1 and hides it. The caller decides whether the UI camera
	/// comes back.
	/// </summary>
	void DeactivePauseUI( bool isUICameraActive)
	{
		UICamera.SetActiveRecursively(isUICameraActive);
		PauseUI.transform.localPosition = new Vector3(-1f, 0, 0);
		PauseUI.SetActiveRecursively(false);
	}
	
	void ActivePauseUI()
	{
		UICamera.SetActiveRecursively(false);
		if(!PauseUI.active)
		{
			PauseUI.SetActiveRecursively(true);
		}
		PauseUI.transform.localPosition = new Vector3(0, 0, 0);
	}
	
	/// <summary>
	/// Offline pause nearly stops game time with a tiny timeScale and enters the pause state.
	/// Online, the game keeps running and the call just toggles the pause panel on or off.
	/// </summary>
	void GameInPauseButtonOnClick()
	{
		if(GameMode.GetCurrentGameMode() != GameMode.GAMEMODE.ONLINE)
		{
			Time.timeScale = 0.000000001f;
			ActivePauseUI();
			GameState.SetCurrentState(GameState.State.GAME_PAUSE_STATE);
			AndroidManger.showFeatureView(1);
		}
		else
		{
		   if(PauseUI.active)
		   {
				DeactivePauseUI(true);
				AndroidManger.DisableFeatureView();
		   }
			else
			{
				ActivePauseUI();
				AndroidManger.showFeatureView(1);
			}
		}
		
	}
	
	/// <summary>
	/// Pauses first so the pause panel and state exist, then switches straight to the options
	/// panel.
	/// </summary>
	void GameEnterInOptions()
	{
		GameInPauseButtonOnClick();
		UISetingButtonOnClick();
	}

	/// <summary>
	/// Restores normal time and the previous state offline. If that state is the ready-go
	/// countdown, the UI camera is hidden again, because DeactivePauseUI turned it on.
	/// </summary>
	void UIResumeButtonOnClick()
	{
		AudioController.resumeSounds();
		DeactivePauseUI(true);
		if(GameMode.GetCurrentGameMode() != GameMode.GAMEMODE.ONLINE)
		{
			Time.timeScale = 1f;
			GameState.ReturnState();
			if(GameState.GetCurrentState() == GameState.State.GAME_START_READ_GO_STATE)
			{
				UICamera.active = false;
			}
		}
		AndroidManger.DisableFeatureView();
	}
	
	void UISetingButtonOnClick()
	{
		DeactivePauseUI(false);
		UIOptions.SetActiveRecursively(true);
	}
	
	void UIOptionsBackBtnOnClick()
	{
		UIOptions.SetActiveRecursively(false);
		ActivePauseUI();
	}
	/// <summary>
	/// Set by the first continue, restart or exit click so that one scene load starts and later
	/// clicks return early.
	/// </summary>
	bool isClick = false;
	/// <summary>
	/// Picks the main-menu state for the mode, moves career to the next level or to the next
	/// unlocked topic, and loads the loading scene with MainScene as the next scene. Online it also
	/// leaves the room.
	/// </summary>
	void UIFinsihButtonContinueOnClick()
	{
		if(isClick)
		{
			return;
		}
		
		if(GameMode.GetCurrentGameMode() == GameMode.GAMEMODE.CAREER)
		{
			GameManager.mainState = 1;
			if(GameManager.currentLevel + 1 < GameManager.careerModeLevel[GameManager.currentTopic])
			{
				GameManager.currentLevel += 1;
			}
			else
			{
				if(GameManager.currentTopic < GameData.ReadTopicUnlock())
				{
					GameManager.currentTopic += 1;
					GameManager.currentLevel = 0;
					GameManager.currentSmoothValue += 1;
					GameManager.mainState = 5;
				}
			}
			GameManager.CareerModeLevel();
		}
		else if(GameMode.GetCurrentGameMode() == GameMode.GAMEMODE.QUICKRACE)
		{
			GameManager.mainState = 2;	
		}
		else if(GameMode.GetCurrentGameMode() == GameMode.GAMEMODE.HELP)
		{
			GameManager.mainState = 0;
		}
		else if(GameMode.GetCurrentGameMode() == GameMode.GAMEMODE.ONLINE)
		{
			GameManager.mainState = 3;
			AndroidManger.leaveRoom();
		}
		isClick = true;
		AndroidManger.DisableFeatureView();
		GameManager.nextScence = "MainScene";
		GameManager.DestoryReference();
		Application.LoadLevel("Loading");
	}
	
	/// <summary>
	/// Restores time, restarts the game data and reloads GameManager.nextScence.
	/// </summary>
	void UIRestartButtonOnClick()
	{
		if(isClick)
		{
			return;
		}
		Time.timeScale = 1f;
		GameManager.GameReStart();
		AudioController.stopAllSounds();
		GameManager.DestoryReference();
		AndroidManger.DisableFeatureView();
		isClick = true;
		Application.LoadLevel(GameManager.nextScence);
	}
	
	void UIFinsihButtonRestartOnClick()
	{
		if(isClick)
		{
			return;
		}
		Time.timeScale = 1f;
		GameManager.GameReStart();
		AudioController.stopAllSounds();
		GameManager.DestoryReference();
		AndroidManger.DisableFeatureView();
		isClick = true;
		Application.LoadLevel(GameManager.nextScence);
	}

	/// <summary>
	/// Picks the menu state for the current mode, sets tutorial flag 0 in the saved data, restores
	/// time and loads the loading scene with MainScene as the next scene. Online it also leaves the
	/// room.
	/// </summary>
	void UIExitButtonOnClick()
	{
		if(isClick)
		{
			return;
		}
		if(GameMode.GetCurrentGameMode() == GameMode.GAMEMODE.ONLINE)
		{
			GameManager.mainState = 3;
			AndroidManger.leaveRoom();
		}
		else if(GameMode.GetCurrentGameMode() == GameMode.GAMEMODE.QUICKRACE)
		{
			GameManager.mainState = 2;
		}
		else if(GameMode.GetCurrentGameMode() == GameMode.GAMEMODE.CAREER)
		{
			GameManager.mainState = 5;
		}
		else
		{
			GameManager.mainState = 0;
		}
		isClick = true;
		AndroidManger.DisableFeatureView();	
		GameData.SaveShowTutorials(0, 1);
		Time.timeScale = 1f;
		AudioController.stopAllSounds();
		GameManager.nextScence = "MainScene";
		GameManager.DestoryReference();
		Application.LoadLevel("Loading");
	}
	
	/// <summary>
	/// mainState defaults to 0 but every branch below overwrites it: 3 online, 2 quick race, 5
	/// otherwise.
	/// </summary>
	void UIFinsihButtonExitOnClick()
	{
		if(isClick)
		{
			return;
		}
		GameManager.mainState = 0;
		if(GameMode.GetCurrentGameMode() == GameMode.GAMEMODE.ONLINE)
		{
			GameManager.mainState = 3;
			AndroidManger.leaveRoom();
		}
		else if(GameMode.GetCurrentGameMode() == GameMode.GAMEMODE.QUICKRACE)
		{
			GameManager.mainState = 2;
		}
		else
		{
			GameManager.mainState = 5;
		}
		AndroidManger.DisableFeatureView();		
		isClick = true;
		AudioController.stopAllSounds();
		GameManager.nextScence = "MainScene";
		GameManager.DestoryReference();
		Application.LoadLevel("Loading");
	}
	
	/// <summary>
	/// Saves the game data whenever the app is paused or resumed. During play or the countdown it
	/// opens the pause menu. Otherwise it resumes and then pauses the sounds.
	/// </summary>
	void OnApplicationPause(bool pause)
	{
		GameData.Save();
		if(GameState.GetCurrentState() == GameState.State.GAME_PlAY_STATE ||
			GameState.GetCurrentState() == GameState.State.GAME_START_READ_GO_STATE)
		{
			GameInPauseButtonOnClick();
		}
		else
		{
			AudioController.resumeSounds();
			AudioController.pauseSounds();
		}
		
	}	
}
