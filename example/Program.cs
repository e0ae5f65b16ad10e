// The engine's part of one race over the stand-ins: the menu's choices, the race scene, the frames,
// and the boats moved round a simple lap. What it prints, MotorGameLogic computed.
using UnityEngine;

class Program
{
	/// <summary>
	/// Order must match GameMode.GAMEMODE, because Main casts the IndexOf result straight to that
	/// enum; "help" is index 3, HELP.
	/// </summary>
	static string[] modeNames = {"career", "quickrace", "online", "help"};
	/// <summary>
	/// Order must match RaceType.RACETYPE for the same cast, and the career table rows use the same
	/// order.
	/// </summary>
	static string[] raceNames = {"time", "racing", "survival", "motion", "eliminate"};
	/// <summary>
	/// In online mode these four names fill AllPlayer slots 0 to 3, and numPlayers becomes 4.
	/// </summary>
	static string[] onlineNames = {"Me", "Zoë", "Kai", "Ana"};
	/// <summary>
	/// One speed per AllPlayer slot, in world units per second; all six slots are indexed by
	/// MoveBoats.
	/// </summary>
	static float[] boatSpeeds = {25f, 27f, 23f, 26f, 21f, 19f};
	/// <summary>
	/// With radius 60 one lap is 2π·60 ≈ 376.99 units.
	/// </summary>
	const float trackRadius = 60f;
	/// <summary>
	/// The lap is split into 8 points of ≈ 47.12 units each.
	/// </summary>
	const int trackPoints = 8;
	const float frameTime = 1f / 30f;

	static void Main(string[] args)
	{
		// With no argument the mode is career; an unknown name gives -1 and falls through to the
		// usage line.
		int mode = Array.IndexOf(modeNames, args.Length > 0 ? args[0] : "career");
		int race = Array.IndexOf(raceNames, args.Length > 1 ? args[1] : "racing");
		if(mode < 0 || race < 0)
		{
			Console.WriteLine("usage: dotnet run --project example -- [career|quickrace|online|help] [time|racing|survival|motion|eliminate]");
			return;
		}
		GameMode.SetCurrentGameMode((GameMode.GAMEMODE)mode);
		RaceType.SetCurrentRaceType((RaceType.RACETYPE)race);
		if(GameMode.GetCurrentGameMode() == GameMode.GAMEMODE.CAREER)
		{
			// the career table holds one level of each race type, in their order
			GameManager.currentLevel = race;
			// This also overwrites the laps, the boat count, needValue and the scene name from
			// that level's row.
			GameManager.CareerModeLevel();
		}
		else if(GameMode.GetCurrentGameMode() == GameMode.GAMEMODE.ONLINE)
		{
			GameManager.numPlayers = onlineNames.Length;
			for(int i = 0; i < onlineNames.Length; i++)
			{
				GameManager.AllPlayer[i].OnlineName = onlineNames[i];
			}
		}
		// Built only after the statics above are set, so anything the scene reads from
		// GameManager, GameMode or RaceType already holds the chosen values.
		MotorGameLogic logic = RaceScene.Build();

		// Distance covered per slot. It persists across frames because MoveBoats adds to it.
		float[] travelled = new float[6];
		// Grows only in play frames, so countdown, pause and finish time are not counted.
		float raceTime = 0f;
		float nextReadOut = 0f;
		int resultFrames = 0;
		// Starting at NULL means the first non-NULL state gets printed.
		GameState.State shownState = GameState.State.NULL;
		// Stops after 600/frameTime = 18000 frames (600 s), or earlier once 3/frameTime = 90
		// frames have passed in the finish state.
		for(int frame = 0; frame < 600 / frameTime && resultFrames < 3 / frameTime; frame++)
		{
			Engine.Frame(frameTime);
			GameState.State state = GameState.GetCurrentState();
			if(state != shownState)
			{
				Console.WriteLine("{0,7:0.00}s  state {1}", Time.time, state);
				shownState = state;
			}
			if(state == GameState.State.GAME_PlAY_STATE)
			{
				raceTime += Time.deltaTime;
				MoveBoats(logic, travelled, raceTime);
				if(raceTime >= nextReadOut)
				{
					PrintReadOuts(logic);
					// Adding 1 rather than setting raceTime + 1 keeps read-outs on whole seconds
					// even when a frame overshoots.
					nextReadOut += 1f;
				}
			}
			else if(state == GameState.State.GAME_FINISH_STATE)
			{
				resultFrames++;
			}
		}
		PrintResults(logic);
	}

	// Each boat runs round a circle at its own speed and reports its progress, as its controller does, until it has finished.
	static void MoveBoats(MotorGameLogic logic, float[] travelled, float raceTime)
	{
		float lapLength = 2f * (float)Math.PI * trackRadius;
		float pointLength = lapLength / trackPoints;
		// The state is re-checked for each boat, so once it leaves play the remaining boats are
		// not moved.
		for(int i = 0; i < 6 && GameState.GetCurrentState() == GameState.State.GAME_PlAY_STATE; i++)
		{
			PlayerInfo player = GameManager.AllPlayer[i];
			// Slots without a boat object, and finished boats, are skipped, and their travelled
			// value stays as it is.
			if(player.motorObject == null || player.motorBoatControlScripts.IsRaceFinish)
			{
				continue;
			}
			travelled[i] += boatSpeeds[i] * Time.deltaTime;
			// Arc length over radius gives radians; for example, 25 units/s for 1 s gives 25/60 ≈
			// 0.417 rad.
			float angle = travelled[i] / trackRadius;
			Vector3 heading = new Vector3((float)Math.Cos(angle), 0f, -(float)Math.Sin(angle));
			// At angle 0 the boat sits at (0,0,60), heading (1,0,0). Position and heading together
			// run clockwise seen from above.
			player.motorObject.transform.position = new Vector3(trackRadius * (float)Math.Sin(angle), 0f, trackRadius * (float)Math.Cos(angle));
			// Yaw is atan2(x,z) in degrees, so the heading (1,0,0) gives 90°.
			player.motorObject.transform.eulerAngles = new Vector3(0f, (float)(Math.Atan2(heading.x, heading.z) * 180.0 / Math.PI), 0f);
			player.motorObject.rigidbody.velocity = heading * boatSpeeds[i];
			// For example, travelled 400 gives lap 1, onLap ≈ 23.01, point 0, and ≈ 24.11 left to
			// the next point.
			float onLap = travelled[i] % lapLength;
			// the online results read the last number as the boat's race time
			logic.SetCarRaceProgress(i, (int)(travelled[i] / lapLength), (int)(onLap / pointLength), pointLength - onLap % pointLength, raceTime);
		}
	}

	static void PrintReadOuts(MotorGameLogic logic)
	{
		Console.Write("          clock {0}:{1}.{2}  speed {3} km/h  lap {4}/{5}  place {6}/{7}", logic.ShowTimeBig.text, logic.ShowTimeCenter.text, logic.ShowTimeSmall.text,
			logic.ShowSpeedShowNum.text, logic.ShowCurrentLapNum.text, logic.ShowLapInfoNum.text, logic.ShowNowPositionNum.text, logic.ShowPositionInfoNum.text);
		// The best lap is shown only when its object is active and has text.
		if(logic.BestTimeShowObj.active && logic.ShowBestTimeBig.text != null)
		{
			Console.Write("  best lap {0}:{1}.{2}", logic.ShowBestTimeBig.text, logic.ShowBestTimeCenter.text, logic.ShowBestTimeSmall.text);
		}
		Console.WriteLine();
	}

	static void PrintResults(MotorGameLogic logic)
	{
		// The loop in Main can end on its time limit before the race finishes.
		if(GameState.GetCurrentState() != GameState.State.GAME_FINISH_STATE)
		{
			Console.WriteLine("no results: the race did not finish");
			return;
		}
		Console.WriteLine("results");
		if(GameMode.GetCurrentGameMode() == GameMode.GAMEMODE.ONLINE)
		{
			// Ranks print while their name object is active, up to four.
			for(int rank = 0; rank < 4 && logic.UIShowOnlineFinishName[rank].active; rank++)
			{
				Console.WriteLine("  {0}. {1,-6} {2} s", rank + 1, logic.UIShowOnlineFinishName[rank].guiText.text, logic.ShowTimeOnlineFinishTime[rank].text);
			}
		}
		else
		{
			// The cup number is the shown texture's index in CupTypeTexture, or -1 if it is not
			// there.
			Console.WriteLine("  grade: {0}", logic.ShowCupObject.active ? "cup " + Array.IndexOf(logic.CupTypeTexture, logic.ShowCupObject.guiTexture.texture).ToString() : "fail");
			Console.WriteLine("  panel: {0}  big number: {1}  time: {2}  total time: {3}", logic.ShowFinishContentObject.guiTexture.texture.name,
				logic.FinishBigNumObject.active ? logic.FinishBigNumObject.guiTexture.texture.name : "-", logic.ShowFinishTimeNum.text ?? "-", logic.ShowAllFinishTimmNum.text);
		}
		Console.WriteLine("  reward: {0} coins  total: {1}", logic.ResultConisNum.text, logic.UIShowAllCoinsNum.text);
		if(GameMode.GetCurrentGameMode() == GameMode.GAMEMODE.CAREER)
		{
			Console.WriteLine("  career: saved grade {0}, open levels up to {1}, continue {2}", GameData.ReadLevelGetGrade(GameManager.currentTopic, GameManager.currentLevel),
				GameData.ReadLevelUnlock(GameManager.currentTopic), logic.UIFinsihButtonContinueBtn.isEnable ? "enabled" : "disabled");
		}
		if(MotorGameLogic.isDialogState)
		{
			Console.WriteLine("  the rate dialog is open");
		}
	}
}
