using UnityEngine;

// On the main camera: the start-look animation ends the look, then the 3-2-1 countdown starts play.
public class RaceCountDown : MonoBehaviour
{
	void Update()
	{
		switch(GameState.GetCurrentState())
		{
		case GameState.State.GAME_START_LOOK_STATE:
			if(!animation.isPlaying)
			{
				GameState.SetCurrentState(GameState.State.GAME_START_READ_GO_STATE);
			}
			break;
		case GameState.State.GAME_START_READ_GO_STATE:
			if(Time.time - GameManager.readyGoStateStartTime >= 3.0f)
			{
				GameState.SetCurrentState(GameState.State.GAME_PlAY_STATE);
			}
			break;
		}
	}
}
