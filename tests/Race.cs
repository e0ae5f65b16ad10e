[assembly: CollectionBehavior(DisableTestParallelization = true)]

// What the menu sets for a race, and the engine's frames, over the stand-ins.
static class Race
{
	/// <summary>
	/// Every step of the tests is a quarter second of game time, so Play(3.25f) runs 13 frames.
	/// </summary>
	public const float Frame = 0.25f;

	public static void Setup(GAMEMODE mode, RACETYPE raceType, int players, int laps = 3)
	{
		GameManager.GameReStart();
		GameManager.DestoryReference();
		Engine.Reset();
		MotorGameLogic.isDialogState = false;
		GameMode.SetCurrentGameMode(mode);
		RaceType.SetCurrentRaceType(raceType);
		GameManager.numPlayers = players;
		GameManager.lapNum = laps;
		GameManager.needValue = new float[]{0f, 1f, 2f};
		GameManager.currentScence = 0;
		GameManager.currentTopic = 0;
		GameManager.currentLevel = 0;
		GameManager.playerCoins = 0;
	}

	// Builds the scene and plays to the race: the countdown offline, the wait for the agreed start online.
	public static MotorGameLogic Start()
	{
		MotorGameLogic logic = RaceScene.Build();
		Play(GameMode.GetCurrentGameMode() == GAMEMODE.ONLINE ? Frame : 3.25f);
		return logic;
	}

	public static MotorGameLogic Begin(GAMEMODE mode, RACETYPE raceType, int players, int laps = 3)
	{
		Setup(mode, raceType, players, laps);
		return Start();
	}

	public static void Play(float seconds)
	{
		// Rounds up to whole frames: Play(0.3f) runs 2, since the loop goes on while i < 1.2.
		for(int i = 0; i < seconds / Frame; i++)
		{
			Engine.Frame(Frame);
		}
	}
}
