/// <summary>
/// Holds the chosen race type statically, racing until set; career table rows follow this enum's
/// order.
/// </summary>
public class RaceType
{
	public enum RACETYPE
	{
		TIME_TYPE,
		RACING_TYPE,
		SURVIVAL_TYPE,
		MOTION_TYPE,
		ELIMINATE_TYPE
	}

	static RACETYPE currentRaceType = RACETYPE.RACING_TYPE;

	public static RACETYPE GetCurrentRaceType()
	{
		return currentRaceType;
	}

	public static void SetCurrentRaceType(RACETYPE raceType)
	{
		currentRaceType = raceType;
	}
}
