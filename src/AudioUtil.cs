/*
 * Keeps a persisted on/off sound preference, which is loaded and reported to analytics on first
 * use, and plays an AudioSource only while sound is on.
 */
using UnityEngine;

public class AudioUtil
{
	private const string SOUND = "sound";

	//SINGLETON
	private static AudioUtil instance;

	private bool soundEnabled;

	private AudioUtil()
	{
		// A preference that was never stored reads as 1, so sound starts enabled.
		soundEnabled = PlayerPrefs.GetInt(SOUND, 1) == 1;
	    Umeng.Analytics.Event("OptSound", soundEnabled ? "开启" : "关闭");
	}

	public static AudioUtil GetInstance()
	{
		if (instance == null)
		{
			instance = new AudioUtil();
		}

		return instance;
	}

	public bool GetSoundEnabled()
	{
		return soundEnabled;
	}

	public void SetSoundEnabled(bool value)
	{
		soundEnabled = value;
		// Stored as 1 or 0 to match the comparison in the constructor.
		PlayerPrefs.SetInt(SOUND, soundEnabled ? 1 : 0);
	}

	public void PlayAudioSource(AudioSource source)
	{
		if (soundEnabled)
		{
			source.Play();
		}
	}
}
