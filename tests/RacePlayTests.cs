/// <summary>
/// Drives a quick race with Race.Begin and Race.Play frame steps, then checks what the race logic
/// shows the local player: ranking, clock, speed and lap readouts, minimap window, the pause and
/// options flow, the crash blink, the wrong-way tip and the prop splash effect. Each test sets boat
/// state directly through GameManager.AllPlayer or SetCarRaceProgress, moves time forward, then
/// reads the UI objects held by MotorGameLogic. Player 0 is the local boat in every test, so
/// positions and the minimap are judged from it.
/// </summary>
public class RacePlayTests
{
	[Fact]
	public void RankingOrdersByLapThenPointThenDistanceLeft()
	{
		MotorGameLogic logic = Race.Begin(GAMEMODE.QUICKRACE, RACETYPE.RACING_TYPE, 4);
		// The arguments after the car index are lap, point and distance left. Car 2 leads on lap,
		// car 3 beats cars 0 and 1 on point, and car 0 beats car 1 with 3 left against 5, so a
		// smaller distance left ranks higher.
		logic.SetCarRaceProgress(0, 1, 2, 3f, 0f);
		logic.SetCarRaceProgress(1, 1, 2, 5f, 0f);
		logic.SetCarRaceProgress(2, 2, 0, 9f, 0f);
		logic.SetCarRaceProgress(3, 1, 3, 9f, 0f);
		Assert.Equal(new[]{2, 3, 0, 1}, logic.motorRaceData.Take(4).Select(lap => lap.motorId));
		// The readouts refresh only on a frame. Player 0 sits third of four, and the info field
		// shows the field size of 4.
		Race.Play(Race.Frame);
		Assert.Equal("3", logic.ShowNowPositionNum.text);
		Assert.Equal("4", logic.ShowPositionInfoNum.text);
	}

	[Theory]
	[InlineData(RACETYPE.RACING_TYPE, "12", "3")]
	[InlineData(RACETYPE.ELIMINATE_TYPE, "17", "2")]
	public void ReadOutsShowTheClockSpeedAndLap(RACETYPE raceType, string seconds, string lapInfo)
	{
		MotorGameLogic logic = Race.Begin(GAMEMODE.QUICKRACE, raceType, 2);
		// A 3-4 velocity has magnitude 5, and the speed readout expects it as 018, zero-padded to
		// three digits.
		GameManager.AllPlayer[0].motorObject.rigidbody.velocity = new Vector3(3f, 0f, 4f);
		logic.SetCarRaceProgress(0, 1, 0, 0f, 0f);
		// 12.5 seconds shows as 00, a seconds field and 50 for the fraction. The eliminate race
		// expects 17 where the plain race expects 12, and a different lap info value.
		Race.Play(12.5f);
		Assert.Equal(new[]{"00", seconds, "50"}, new[]{logic.ShowTimeBig.text, logic.ShowTimeCenter.text, logic.ShowTimeSmall.text});
		Assert.Equal("018", logic.ShowSpeedShowNum.text);
		Assert.Equal("2", logic.ShowCurrentLapNum.text);
		Assert.Equal(lapInfo, logic.ShowLapInfoNum.text);
		Assert.False(logic.BestTimeShowObj.active);
	}

	[Fact]
	public void MiniMapFollowsThePlayerAndFlagsOtherBoatsInsideItsWindow()
	{
		MotorGameLogic logic = Race.Begin(GAMEMODE.QUICKRACE, RACETYPE.RACING_TYPE, 3);
		GameManager.AllPlayer[0].motorObject.transform.position = new Vector3(0f, 0f, 0f);
		// The player faces 90 degrees. Boat 1, 20 units away on x, lies inside the map window, and
		// boat 2, 90 units away on z, lies outside it.
		GameManager.AllPlayer[0].motorObject.transform.eulerAngles = new Vector3(0f, 90f, 0f);
		GameManager.AllPlayer[1].motorObject.transform.position = new Vector3(20f, 0f, 0f);
		GameManager.AllPlayer[2].motorObject.transform.position = new Vector3(0f, 0f, -90f);
		Race.Play(Race.Frame);

		Vector2[] uv = logic.MiniMapGameObject.GetComponent<MeshFilter>().mesh.uv;
		// With the player at the origin, the map mesh UVs span x from 0 to 1 and y from 0.1 to
		// 0.9. The map rolls by the player's heading.
		Assert.Equal(new[]{0f, 0.1f, 1f, 0.9f}, new[]{uv[0].x, uv[0].y, uv[3].x, uv[3].y}, (a, b) => Math.Abs(a - b) < 1e-5f);
		Assert.Equal(90f, logic.MiniMapGameObject.transform.localEulerAngles.z);
		Assert.Equal(0.5f, logic.MiniMapGameObject.renderer.sharedMaterial.GetFloat("_Xcenter"));
		// Each of the six flag slots matches a boat index. Only boat 1 is flagged, placed 0.1
		// along x in map space.
		Assert.Equal(new[]{false, true, false, false, false, false}, logic.AIGameObjectFlag.Select(flag => flag.active));
		Assert.Equal(0.1f, logic.AIGameObjectFlag[1].transform.localPosition.x, 5);

		// A boat that is destroyed must lose its flag on the next frame.
		UnityEngine.Object.Destroy(GameManager.AllPlayer[1].motorObject);
		Race.Play(Race.Frame);
		Assert.False(logic.AIGameObjectFlag[1].active);
	}

	[Fact]
	public void EscapePausesOptionsGoBackAndResumeKeepsTheRaceClock()
	{
		MotorGameLogic logic = Race.Begin(GAMEMODE.QUICKRACE, RACETYPE.RACING_TYPE, 2);
		Race.Play(10f);
		// Escape during play pauses the race: the state changes, the panel shows and the time
		// scale drops to near zero.
		Engine.Frame(Race.Frame, KeyCode.Escape);
		Assert.Equal(State.GAME_PAUSE_STATE, GameState.GetCurrentState());
		Assert.True(logic.PauseUI.active);
		Assert.True(Time.timeScale < 0.001f);

		logic.gameObject.SendMessage("UISetingButtonOnClick");
		Assert.True(logic.UIOptions.active);
		Assert.False(logic.PauseUI.active);
		// From the options panel, Escape goes back to the pause panel instead of resuming.
		Engine.Frame(Race.Frame, KeyCode.Escape);
		Assert.False(logic.UIOptions.active);
		Assert.True(logic.PauseUI.active);

		// A third Escape resumes, and the clock still reads 10 because the paused frames did not
		// add to it.
		Engine.Frame(Race.Frame, KeyCode.Escape);
		Race.Play(Race.Frame);
		Assert.Equal(State.GAME_PlAY_STATE, GameState.GetCurrentState());
		Assert.Equal(1f, Time.timeScale);
		Assert.False(logic.PauseUI.active);
		Assert.Equal("10", logic.ShowTimeCenter.text);
	}

	[Fact]
	public void ApplicationPausePausesARaceInPlay()
	{
		MotorGameLogic logic = Race.Begin(GAMEMODE.QUICKRACE, RACETYPE.RACING_TYPE, 2);
		// Losing application focus mid-race gives the same pause state and panel as Escape.
		logic.gameObject.SendMessage("OnApplicationPause", true);
		Assert.Equal(State.GAME_PAUSE_STATE, GameState.GetCurrentState());
		Assert.True(logic.PauseUI.active);
	}

	[Fact]
	public void CrashResetBlinksTheMotorLayerTenTimes()
	{
		MotorGameLogic logic = Race.Begin(GAMEMODE.QUICKRACE, RACETYPE.RACING_TYPE, 1);
		logic.MotorCrashReset();
		int blinks = 0;
		bool shown = true;
		// 40 frames of 0.05 seconds cover 2 seconds. Each change of bit 8 in the camera culling
		// mask counts as one blink, so 10 changes from a visible start must end visible.
		for(int frame = 0; frame < 40; frame++)
		{
			Engine.Frame(0.05f);
			if(shown != ((Camera.mainCamera.cullingMask & (1 << 8)) != 0))
			{
				shown = !shown;
				blinks++;
			}
		}
		Assert.Equal(10, blinks);
		Assert.True(shown);
	}

	[Fact]
	public void WrongDirectionTipsBlinkWhileOnAndStopWhenOff()
	{
		MotorGameLogic logic = Race.Begin(GAMEMODE.QUICKRACE, RACETYPE.RACING_TYPE, 1);
		logic.SetWrongDirectionTips(true);
		Assert.True(logic.UIShowWrongTips.active);
		// While on, the tip flips every half second, and once it is turned off it stays hidden.
		Race.Play(0.5f);
		Assert.False(logic.UIShowWrongTips.active);
		Race.Play(0.5f);
		Assert.True(logic.UIShowWrongTips.active);
		logic.SetWrongDirectionTips(false);
		Race.Play(1f);
		Assert.False(logic.UIShowWrongTips.active);
	}

	[Fact]
	public void PropEffectLandsOnTheWaterBehindThePropOnlyWhenWaterIsNear()
	{
		MotorGameLogic logic = Race.Begin(GAMEMODE.QUICKRACE, RACETYPE.RACING_TYPE, 1);
		// Motor 6 sets the particle size range of 5 to 6 that is checked below.
		GameManager.currentSelectMotor = 6;
		ParticleEmitter effect = logic.propEffertObject.particleEmitter;
		GameObject prop = new GameObject("prop");
		// At height 100 no water is near, so nothing is emitted.
		prop.transform.position = new Vector3(0f, 100f, 0f);
		logic.GetPropEffert(prop, prop.transform);
		Assert.False(effect.emit);

		prop.transform.position = new Vector3(0f, 2f, 0f);
		prop.transform.eulerAngles = new Vector3(0f, 90f, 0f);
		logic.GetPropEffert(prop, prop.transform);
		Vector3 place = logic.propEffertObject.transform.position;
		// Facing 90 degrees puts behind along -x, so the effect lands 20 units back, at y 1.
		Assert.Equal(new[]{-20f, 1f, 0f}, new[]{place.x, place.y, place.z}, (a, b) => Math.Abs(a - b) < 1e-4f);
		Assert.Equal(90f, logic.propEffertObject.transform.eulerAngles.y);
		Assert.True(effect.emit);
		Assert.Equal(new[]{5f, 6f}, new[]{effect.minSize, effect.maxSize});
		// Emission stops on its own within a second.
		Race.Play(1f);
		Assert.False(effect.emit);
	}
}
