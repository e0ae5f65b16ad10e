/*
 * Keeps one AudioSource per AUDIO_NAME, each on its own GameObject named after the value and
 * created the first time that sound is used. The play helpers set pitch, then volume, then start
 * the source. pauseSounds remembers what it paused so resumeSounds restarts only those, and
 * stopAllSounds stops every created source and clears that list.
 */
using UnityEngine;
using System.Collections.Generic;

public enum AUDIO_NAME
{
	MotorEngine,
	MotorSplashWater,
	MotorColide,
	Music_Menu,
	GameOver
}

public class AudioController
{
	/// <summary>
	/// Five entries to match AUDIO_NAME, indexed by the enum's value.
	/// </summary>
	static AudioSource[] sources = new AudioSource[5];
	static List<AudioSource> pausedSources = new List<AudioSource>();

	static AudioSource GetSource(AUDIO_NAME name)
	{
		if(sources[(int)name] == null)
		{
			sources[(int)name] = new GameObject(name.ToString()).AddComponent<AudioSource>();
		}
		return sources[(int)name];
	}

	public static void playSound(AUDIO_NAME name)
	{
		GetSource(name).Play();
	}

	public static void playSoundVolume(AUDIO_NAME name, float volume)
	{
		GetSource(name).volume = volume;
		playSound(name);
	}

	public static void playSoundVolumeAndPitch(AUDIO_NAME name, float volume, float pitch)
	{
		GetSource(name).pitch = pitch;
		playSoundVolume(name, volume);
	}

	public static void pauseSounds()
	{
		foreach(AudioSource source in sources)
		{
			if(source != null && source.isPlaying)
			{
				source.Pause();
				pausedSources.Add(source);
			}
		}
	}

	public static void resumeSounds()
	{
		foreach(AudioSource source in pausedSources)
		{
			source.Play();
		}
		pausedSources.Clear();
	}

	public static void stopAllSounds()
	{
		foreach(AudioSource source in sources)
		{
			if(source != null)
			{
				source.Stop();
			}
		}
		pausedSources.Clear();
	}
}
