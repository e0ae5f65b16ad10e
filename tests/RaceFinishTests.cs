/// <summary>
/// Checks how a race ends in each race type and mode by driving MotorGameLogic through fixed 0.25 s
/// frames. Each test resets the shared static state with Race.Setup or Race.Begin and builds the
/// scene. It then reports boat progress with SetCarRaceProgress and plays on with Race.Play. Last,
/// it asserts on the game state, the result UI's textures and texts, and what GameData has saved.
/// Race.Play rounds up to whole frames: Play(1.25f) is five frames, and Play(1.3f) would be six.
/// </summary>
public class RaceFinishTests
{
	[Fact]
	public void TimeTrialKeepsTheBestLapAndIsGradedByItAfterTheLaps()
	{
		MotorGameLogic logic = Race.Begin(GAMEMODE.QUICKRACE, RACETYPE.TIME_TYPE, 1, 2);
		GameManager.needValue = new float[]{20f, 30f, 40f};
		Assert.True(logic.BestTimeShowObj.active);
		// Each lap report is read on the next frame, so 29.75 s plus that 0.25 s frame is the 30
		// expected for lap one. For lap two, 24.75 + 0.25 gives 25, which becomes the best.
		Race.Play(29.75f);
		logic.SetCarRaceProgress(0, 1, 0, 0f, 0f);
		Race.Play(Race.Frame);
		Assert.Equal("30", logic.ShowBestTimeCenter.text);
		Race.Play(24.75f);
		logic.SetCarRaceProgress(0, 2, 0, 0f, 0f);
		Race.Play(Race.Frame);
		Assert.Equal("25", logic.ShowBestTimeCenter.text);
		Assert.Equal(State.GAME_FINISH_BUFFER_STATE, GameState.GetCurrentState());

		Race.Play(1f);
		// Against needValue {20, 30, 40}, 25 s is over 20 but within 30, so cup index 1 is
		// expected, with the best lap as the finish time.
		Assert.Same(logic.CupTypeTexture[1], logic.ShowCupObject.guiTexture.texture);
		Assert.Same(logic.FinishContentDescribeTexture[0], logic.ShowFinishContentObject.guiTexture.texture);
		Assert.Equal("00:25:00", logic.ShowFinishTimeNum.text);
	}

	[Fact]
	public void RacingFinishesAtTheLapsGradedByPlaceWithEarlierFinishersAhead()
	{
		MotorGameLogic logic = Race.Begin(GAMEMODE.QUICKRACE, RACETYPE.RACING_TYPE, 3, 2);
		logic.SetCarRaceProgress(1, 2, 0, 50f, 0f);
		// Boat 1 ends its last lap first and is marked finished, yet play goes on until the
		// player's boat 0 reports its final lap.
		Assert.True(GameManager.AllPlayer[1].motorBoatControlScripts.IsRaceFinish);
		Assert.Equal(State.GAME_PlAY_STATE, GameState.GetCurrentState());
		logic.SetCarRaceProgress(0, 2, 3, 10f, 0f);
		Assert.Equal(State.GAME_FINISH_BUFFER_STATE, GameState.GetCurrentState());

		Race.Play(1f);
		// Second place is expected to give cup index 1 and big number texture 2; the lone
		// elimination survivor below gets big number texture 1.
		Assert.Same(logic.CupTypeTexture[1], logic.ShowCupObject.guiTexture.texture);
		Assert.Same(logic.FinishBigNumTexture[2], logic.FinishBigNumObject.guiTexture.texture);
	}

	[Fact]
	public void SurvivalCountsDownTakesTimePickUpsWarnsAndIsGradedByTimeLeft()
	{
		MotorGameLogic logic = Race.Begin(GAMEMODE.QUICKRACE, RACETYPE.SURVIVAL_TYPE, 1, 2);
		GameManager.needValue = new float[]{30f, 20f, 10f};
		Assert.True(logic.TimePoint.active);
		Race.Play(10f);
		Assert.Equal("50", logic.ShowTimeCenter.text);
		logic.AddRemainTime();
		Race.Play(Race.Frame);
		Assert.Equal("59", logic.ShowTimeCenter.text);

		// The warning stays hidden through these 53.25 s and shows on the next frame. A pick-up
		// hides it again at once, before any frame runs.
		Race.Play(53.25f);
		Assert.False(logic.UICountDownTips.active);
		Race.Play(Race.Frame);
		Assert.True(logic.UICountDownTips.active);
		logic.AddRemainTime();
		Assert.False(logic.UICountDownTips.active);

		logic.SetCarRaceProgress(0, 2, 0, 0f, 0f);
		Race.Play(1.25f);
		// With needValue {30, 20, 10}, more time left is better: 15.75 s left is under 20 but at
		// least 10, so cup index 2 is expected.
		Assert.Same(logic.CupTypeTexture[2], logic.ShowCupObject.guiTexture.texture);
		Assert.Equal("00:15:75", logic.ShowFinishTimeNum.text);
	}

	[Fact]
	public void SurvivalOutOfTimeFailsWithTheLoseAnimationAndSavesNoGrade()
	{
		MotorGameLogic logic = Race.Begin(GAMEMODE.CAREER, RACETYPE.SURVIVAL_TYPE, 1, 2);
		Race.Play(60f);
		Assert.Equal(State.GAME_FINISH_BUFFER_STATE, GameState.GetCurrentState());
		Assert.True(GameManager.AllPlayer[0].motorObject.animation.IsPlaying("lose"));

		Race.Play(1f);
		Assert.True(logic.ShowFailObject.active);
		Assert.False(logic.ShowCupObject.active);
		Assert.Same(logic.FinishContentDescribeTexture[5], logic.ShowFinishContentObject.guiTexture.texture);
		// The level's grade reads 3, outside the cup indexes 0 to 2 that the other tests expect,
		// and Continue stays off.
		Assert.Equal(3, GameData.ReadLevelGetGrade(0, 0));
		Assert.False(logic.UIFinsihButtonContinueBtn.isEnable);
	}

	[Fact]
	public void StuntRaceEndsAfterItsLaps()
	{
		MotorGameLogic logic = Race.Begin(GAMEMODE.QUICKRACE, RACETYPE.MOTION_TYPE, 1, 2);
		logic.SetCarRaceProgress(0, 1, 0, 0f, 0f);
		Race.Play(Race.Frame);
		Assert.Equal(State.GAME_PlAY_STATE, GameState.GetCurrentState());
		logic.SetCarRaceProgress(0, 2, 0, 0f, 0f);
		Race.Play(1.25f);
		// After the second lap, 1.25 s reaches GAME_FINISH_STATE itself, past the buffer state
		// that the other race types are checked in.
		Assert.Equal(State.GAME_FINISH_STATE, GameState.GetCurrentState());
		Assert.Same(logic.FinishContentDescribeTexture[3], logic.ShowFinishContentObject.guiTexture.texture);
	}

	[Fact]
	public void EliminationKnocksOutTheLastBoatEachShorterPeriodUntilOneIsLeft()
	{
		MotorGameLogic logic = Race.Begin(GAMEMODE.QUICKRACE, RACETYPE.ELIMINATE_TYPE, 6);
		for(int i = 0; i < 6; i++)
		{
			// Point 6 - i puts boat 0 ahead and boat 5 last, so the boats drop out from index 5
			// downward.
			logic.SetCarRaceProgress(i, 0, 6 - i, 0f, 0f);
		}
		// Each period is checked half a second before its end, when no boat has gone yet, and
		// again at its end. Then the last boat's motorObject compares equal to null, as a
		// destroyed object does. Five knock-outs take 105 s in all.
		float[] periods = {30f, 25f, 20f, 15f, 15f};
		for(int knockedOut = 0; knockedOut < 5; knockedOut++)
		{
			Race.Play(periods[knockedOut] - 0.5f);
			Assert.Equal(6 - knockedOut, GameManager.numPlayers);
			Race.Play(0.5f);
			Assert.True(GameManager.AllPlayer[5 - knockedOut].motorObject == null);
		}
		Assert.Equal(1, GameManager.numPlayers);
		Race.Play(1f);
		Assert.Same(logic.FinishBigNumTexture[1], logic.FinishBigNumObject.guiTexture.texture);

		// restart runs the same race again, with every boat back
		logic.gameObject.SendMessage("UIFinsihButtonRestartOnClick");
		Assert.Equal(6, GameManager.numPlayers);
		Assert.Equal(GameManager.nextScence, Application.loadedLevelName);
	}

	[Fact]
	public void EliminationEndsWhenThePlayerIsLast()
	{
		MotorGameLogic logic = Race.Begin(GAMEMODE.QUICKRACE, RACETYPE.ELIMINATE_TYPE, 4);
		for(int i = 0; i < 4; i++)
		{
			// Here point i puts the player's boat 0 last, so the first knock-out at 30 s fails the
			// race without removing any boat: numPlayers stays 4.
			logic.SetCarRaceProgress(i, 0, i, 0f, 0f);
		}
		Race.Play(31f);
		Assert.Equal(4, GameManager.numPlayers);
		Assert.True(logic.ShowFailObject.active);
		Assert.Same(logic.FinishContentDescribeTexture[5], logic.ShowFinishContentObject.guiTexture.texture);
	}

	[Fact]
	public void OfflineFinishShowsTheCupRollsTheRewardAndOpensTheNextCareerLevel()
	{
		Race.Setup(GAMEMODE.CAREER, RACETYPE.RACING_TYPE, 1);
		GameManager.currentLevel = 1;
		GameManager.CareerModeLevel();
		MotorGameLogic logic = Race.Start();
		Race.Play(40f);
		logic.SetCarRaceProgress(0, 2, 0, 0f, 0f);
		Assert.True(GameManager.AllPlayer[0].motorObject.animation.IsPlaying("win"));
		// Play(0.75f) is three frames, so the results panel first shows on the fourth frame, 1 s
		// after the finish. The 40 s played are the total time expected there.
		Race.Play(0.75f);
		Assert.False(logic.UIResults.active);
		Race.Play(Race.Frame);
		Assert.True(logic.UIResults.active);
		Assert.Same(logic.CupTypeTexture[0], logic.ShowCupObject.guiTexture.texture);
		Assert.Same(logic.FinishContentDescribeTexture[1], logic.ShowFinishContentObject.guiTexture.texture);
		Assert.Equal("00:40:00", logic.ShowAllFinishTimmNum.text);

		// Three more seconds let the reward count up to 500, and the coin total shows the same sum
		// with a dollar sign.
		Race.Play(3f);
		Assert.Equal("500", logic.ResultConisNum.text);
		Assert.Equal("$500", logic.UIShowAllCoinsNum.text);
		Assert.Equal(0, GameData.ReadLevelGetGrade(0, 1));
		Assert.Equal(2, GameData.ReadLevelUnlock(0));
		Assert.True(logic.UIFinsihButtonContinueBtn.isEnable);
	}

	[Fact]
	public void CareerKeepsTheBestGradeOpensTheNextTopicByStarsAndContinuesThere()
	{
		Race.Setup(GAMEMODE.CAREER, RACETYPE.RACING_TYPE, 3, 1);
		GameManager.currentLevel = 4;
		// Level 4 already holds grade 0, so this third place (cup index 2) leaves it at 0. The
		// saved grades of 0, 0, 2 and 0 are what open topic 1.
		GameData.SaveLevelGrade(0, 0, 0);
		GameData.SaveLevelGrade(0, 1, 0);
		GameData.SaveLevelGrade(0, 2, 2);
		GameData.SaveLevelGrade(0, 4, 0);
		MotorGameLogic logic = Race.Start();
		logic.SetCarRaceProgress(1, 1, 0, 0f, 0f);
		logic.SetCarRaceProgress(2, 1, 0, 0f, 0f);
		logic.SetCarRaceProgress(0, 1, 0, 0f, 0f);
		Race.Play(1f);
		Assert.Same(logic.CupTypeTexture[2], logic.ShowCupObject.guiTexture.texture);
		Assert.Equal(0, GameData.ReadLevelGetGrade(0, 4));
		Assert.Equal(1, GameData.ReadTopicUnlock());
		Assert.True(logic.UIFinsihButtonContinueBtn.isEnable);

		logic.gameObject.SendMessage("UIFinsihButtonContinueOnClick");
		// Continue is expected to move to topic 1, level 0, with mainState 5 and scene 1.
		Assert.Equal(new[]{1, 0, 5, 1}, new[]{GameManager.currentTopic, GameManager.currentLevel, GameManager.mainState, GameManager.currentScence});
		Assert.Equal("Loading", Application.loadedLevelName);
	}

	[Fact]
	public void OnlineFinishEndsEveryBoatAndListsThemByPlace()
	{
		Race.Setup(GAMEMODE.ONLINE, RACETYPE.RACING_TYPE, 3, 2);
		string[] names = {"Me", "Zoë", "Kai"};
		for(int i = 0; i < 3; i++)
		{
			GameManager.AllPlayer[i].OnlineName = names[i];
		}
		MotorGameLogic logic = Race.Start();
		Race.Play(3f);
		// each report moves the boat to another place: its time stays with it
		logic.SetCarRaceProgress(0, 1, 2, 0f, 61.2f);
		logic.SetCarRaceProgress(2, 1, 1, 0f, 70f);
		logic.SetCarRaceProgress(1, 1, 5, 0f, 58f);
		logic.SetCarRaceProgress(1, 2, 0, 0f, 59f);
		Assert.True(GameManager.AllPlayer[2].isFinish);
		Assert.Equal(2, GameManager.AllPlayer[2].rank);
		Assert.Equal(70f, logic.motorRaceData[2].showdistance);

		Race.Play(3f);
		// Zoë is listed as Zo?. Boat 1 comes first with 58, its first reported time, and 61.2 s is
		// shown as 62, rounded up.
		Assert.Equal(new[]{"Zo?", "Me", "Kai"}, logic.UIShowOnlineFinishName.Take(3).Select(row => row.guiText.text));
		Assert.Equal(new[]{"58", "62", "70"}, logic.ShowTimeOnlineFinishTime.Take(3).Select(time => time.text));
		// Three players fill three rows, so the fourth row's line stays hidden.
		Assert.True(logic.UIShowOnlineFinishLine[2].active);
		Assert.False(logic.UIShowOnlineFinishLine[3].active);
		// The player is listed second, so its reward is expected to be rewardConis[1].
		Assert.Equal(GameManager.rewardConis[1].ToString(), logic.ResultConisNum.text);
	}

	[Fact]
	public void ExitOnTheResultsSetsTheMenuStateAndLoadsTheLoadingScene()
	{
		MotorGameLogic logic = Race.Begin(GAMEMODE.QUICKRACE, RACETYPE.MOTION_TYPE, 1, 1);
		logic.SetCarRaceProgress(0, 1, 0, 0f, 0f);
		Race.Play(1.5f);
		// Escape is passed to this one frame only: the next Engine.Frame replaces Input.keys.
		Engine.Frame(Race.Frame, KeyCode.Escape);
		Assert.Equal(2, GameManager.mainState);
		Assert.Equal("MainScene", GameManager.nextScence);
		Assert.Equal("Loading", Application.loadedLevelName);
	}

	[Fact]
	public void RateDialogOpensOnTheResultsOnceTheCareerHasOpenedItsThirdLevel()
	{
		MotorGameLogic logic = Race.Begin(GAMEMODE.QUICKRACE, RACETYPE.MOTION_TYPE, 1, 1);
		GameData.SaveLevelUnlock(0, 1);
		// An unlock value of 1 leaves the dialog shut; raising it to 2 opens it on the very next
		// frame, with dialogType 8.
		logic.SetCarRaceProgress(0, 1, 0, 0f, 0f);
		Race.Play(1.5f);
		Assert.False(MotorGameLogic.isDialogState);
		GameData.SaveLevelUnlock(0, 2);
		Race.Play(Race.Frame);
		Assert.True(MotorGameLogic.isDialogState);
		Assert.Equal(8, GameManager.dialogType);
	}
}
