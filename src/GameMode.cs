/// <summary>
/// Holds the chosen game mode in one static field, career until SetCurrentGameMode changes it.
/// </summary>
public class GameMode
{
	public enum GAMEMODE
	{
		CAREER,
		QUICKRACE,
		ONLINE,
		HELP
	}

	static GAMEMODE currentGameMode = GAMEMODE.CAREER;

	public static GAMEMODE GetCurrentGameMode()
	{
		return currentGameMode;
	}

	public static void SetCurrentGameMode(GAMEMODE gameMode)
	{
		currentGameMode = gameMode;
	}
}
