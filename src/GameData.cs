/*
 * Reads and writes progress in PlayerPrefs: a grade per topic and level, the open level per topic,
 * the open topic, coins, and flags stored as 0 or 1. Writes stay in PlayerPrefs until Save flushes
 * them to storage.
 */
using UnityEngine;

public class GameData
{
	// The best, lowest, grade stays; a level never finished reads 3: no star.
	public static void SaveLevelGrade(int topic, int level, int grade)
	{
		if(grade < ReadLevelGetGrade(topic, level))
		{
			// The key is built from topic and level, for example "LevelGrade1_3".
			PlayerPrefs.SetInt("LevelGrade" + topic.ToString() + "_" + level.ToString(), grade);
		}
	}

	public static int ReadLevelGetGrade(int topic, int level)
	{
		return PlayerPrefs.GetInt("LevelGrade" + topic.ToString() + "_" + level.ToString(), 3);
	}

	public static void SaveLevelUnlock(int topic, int level)
	{
		// Overwrites unconditionally, unlike grades, so the stored value is whatever level was
		// passed last.
		PlayerPrefs.SetInt("LevelUnlock" + topic.ToString(), level);
	}

	public static int ReadLevelUnlock(int topic)
	{
		return PlayerPrefs.GetInt("LevelUnlock" + topic.ToString(), 0);
	}

	public static void SaveTopicUnlok(int topic)
	{
		PlayerPrefs.SetInt("TopicUnlock", topic);
	}

	public static int ReadTopicUnlock()
	{
		return PlayerPrefs.GetInt("TopicUnlock", 0);
	}

	public static void SaveConis(int coins)
	{
		PlayerPrefs.SetInt("Coins", coins);
	}

	public static bool ReadRate()
	{
		// Any stored value other than 1 reads as false.
		return PlayerPrefs.GetInt("Rate", 0) == 1;
	}

	public static bool ReadFpsTips()
	{
		return PlayerPrefs.GetInt("FpsTips", 0) == 1;
	}

	public static void SaveShowTutorials(int index, int value)
	{
		PlayerPrefs.SetInt("ShowTutorials" + index.ToString(), value);
	}

	public static void Save()
	{
		PlayerPrefs.Save();
	}
}
