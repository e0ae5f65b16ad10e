/*
 * Keeps the current and previous race state statically. SetCurrentState records the old state,
 * stores the new one, then passes it to the first MotorGameLogic found, if there is one.
 * ReturnState restores the previous state without that call.
 */
using UnityEngine;

public class GameState
{
	public enum State
	{
		NULL,
		GAME_START_LOOK_STATE,
		GAME_START_READ_GO_STATE,
		GAMR_TIME_SYS_STATE,
		GAME_PlAY_STATE,
		GAME_PAUSE_STATE,
		GAME_FINISH_BUFFER_STATE,
		GAME_FINISH_STATE
	}

	static State currentState = State.NULL;
	static State lastState = State.NULL;

	public static State GetCurrentState()
	{
		return currentState;
	}

	public static void SetCurrentState(State state)
	{
		lastState = currentState;
		currentState = state;
		MotorGameLogic gameLogic = UnityEngine.Object.FindObjectOfType(typeof(MotorGameLogic)) as MotorGameLogic;
		if(gameLogic != null)
		{
			gameLogic.EnterState(state);
		}
	}

	// Back to the state before the pause, without entering it again.
	public static void ReturnState()
	{
		currentState = lastState;
	}
}
