/// <summary>
/// Checks how a race scene starts: Race.Setup picks the mode, race type and boat count,
/// RaceScene.Build creates the scene, and frames step through the start states. Offline, boats
/// spawn on named slots with a heading set by the scene, and a countdown leads to play. Online, a
/// time-sync state and a wait panel hold the start, and the other boats run as remote kinematic
/// bodies. Help mode adds an overlay once play begins.
/// </summary>
public class RaceStartTests
{
	[Theory]
	[InlineData(2, "RaceSpawn1", 0f)]
	[InlineData(3, "RaceSpawn5", 180f)]
	public void OfflineStartSpawnsTheBoatsAtTheirSlotsThenCountsDownToPlay(int scene, string playerSlot, float heading)
	{
		Race.Setup(GAMEMODE.QUICKRACE, RACETYPE.RACING_TYPE, 3);
		// Scene 2 uses slot RaceSpawn1 facing 0 degrees, and scene 3 uses slot RaceSpawn5 facing
		// 180.
		GameManager.currentScence = scene;
		MotorGameLogic logic = RaceScene.Build();
		Vector3 slot = GameObject.Find(playerSlot).transform.position;
		Race.Play(Race.Frame);

		GameObject player = GameManager.AllPlayer[0].motorObject;
		Assert.Equal("motor0", player.name);
		Assert.Equal(slot, player.transform.position);
		Assert.Equal(heading, player.transform.eulerAngles.y);
		Assert.Equal(heading, GameManager.AllPlayer[2].motorObject.transform.eulerAngles.y);
		Assert.False(GameManager.AllPlayer[0].motorBoatControlScripts.isAI);
		Assert.True(GameManager.AllPlayer[2].motorBoatControlScripts.isAI);
		// With three boats, slot 3 gets no motor object.
		Assert.True(GameManager.AllPlayer[3].motorObject == null);
		Assert.Same(player.transform, Camera.mainCamera.GetComponent<CarSmoothFollow>().target);
		Assert.Equal(3.5f, logic.MiniMapGameObject.renderer.sharedMaterial.GetFloat("_YRLen"));
		Assert.Equal(State.GAME_START_READ_GO_STATE, GameState.GetCurrentState());
		Assert.True(logic.CountDownNew.active);
		Assert.False(logic.GameInUI2D.active);

		// The countdown lasts longer than 2.75 seconds and ends within one more frame.
		Race.Play(2.75f);
		Assert.Equal(State.GAME_START_READ_GO_STATE, GameState.GetCurrentState());
		Race.Play(Race.Frame);
		Assert.Equal(State.GAME_PlAY_STATE, GameState.GetCurrentState());
		Assert.True(logic.GameInUI2D.active);
	}

	[Fact]
	public void OnlineStartWaitsForTheAgreedTimeWithEveryBoatButMineRemote()
	{
		MotorGameLogic logic = Race.Begin(GAMEMODE.ONLINE, RACETYPE.RACING_TYPE, 3);
		Assert.Equal(State.GAMR_TIME_SYS_STATE, GameState.GetCurrentState());
		Assert.NotNull(GameObject.Find("UIWait(Clone)"));
		Assert.False(GameManager.AllPlayer[0].motorBoatControlScripts.isRemote);
		Assert.True(GameManager.AllPlayer[2].motorBoatControlScripts.isRemote);
		Assert.True(GameManager.AllPlayer[2].motorBoatControlScripts.isAI);

		Race.Play(2.75f);
		Assert.Equal(State.GAMR_TIME_SYS_STATE, GameState.GetCurrentState());
		Race.Play(Race.Frame);
		Assert.Equal(State.GAME_PlAY_STATE, GameState.GetCurrentState());
		// Once play starts, remote boats are kinematic, while the local boat keeps its physics.
		Assert.True(GameManager.AllPlayer[2].motorObject.rigidbody.isKinematic);
		Assert.False(GameManager.AllPlayer[0].motorObject.rigidbody.isKinematic);
		Assert.Null(GameObject.Find("UIWait(Clone)"));

		// online, the pause button only shows the panel
		logic.gameObject.SendMessage("GameInPauseButtonOnClick");
		Assert.True(logic.PauseUI.active);
		Assert.Equal(State.GAME_PlAY_STATE, GameState.GetCurrentState());
	}

	[Fact]
	public void HelpModeShowsTheHelpOverlayWhenPlayStarts()
	{
		Race.Setup(GAMEMODE.HELP, RACETYPE.RACING_TYPE, 1);
		RaceScene.Build();
		// The help overlay is absent through 3 seconds and appears on the next frame, when play
		// begins.
		Race.Play(3f);
		Assert.Null(GameObject.Find("UIHelp(Clone)"));
		Race.Play(Race.Frame);
		Assert.NotNull(GameObject.Find("UIHelp(Clone)"));
	}
}
