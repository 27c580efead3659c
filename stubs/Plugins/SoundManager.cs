// Stands in for the sound manager plugin the game calls through So.und: playSound plays a clip on
// a pool of AudioSources on the hidden "Plugins" object (nothing is heard) and hands back the
// Sound. The effects' mute state is kept in PlayerPrefs "muteSfx" (the game keeps only the
// music's), so it survives a restart; a muted sound plays at volume 0.
using System.Collections.Generic;
using UnityEngine;

public static class So
{
	public static bool isWestern;

	public static SoundManager und
	{
		get
		{
			return PluginHost.Check().GetComponent<SoundManager>();
		}
	}
}

public class Sound
{
	public AudioSource m_AudioSource;
	/// <summary>True while this sound still holds its source (until stopped or reused).</summary>
	public bool m_IsAvailable;
	internal float mVolume;

	public void stop()
	{
		if (m_IsAvailable)
		{
			m_AudioSource.Stop();
			m_IsAvailable = false;
		}
	}
}

public class SoundManager : MonoBehaviour
{
	const string kMuteKey = "muteSfx";
	List<Sound> mSounds = new List<Sound>();

	public bool IsMute()
	{
		return PlayerPrefs.GetInt(kMuteKey, 0) == 1;
	}

	public void Mute()
	{
		PlayerPrefs.SetInt(kMuteKey, IsMute() ? 0 : 1);
		foreach (Sound s in mSounds)
		{
			s.m_AudioSource.volume = IsMute() ? 0f : s.mVolume;
		}
	}

	public Sound playSound(AudioClip audioClip)
	{
		return Play(audioClip, 1f);
	}

	/// <summary>
	/// The rolloff and position would place the sound in 3D; nothing is heard here.
	/// </summary>
	public Sound playSound(AudioClip audioClip, AudioRolloffMode rolloff, float volume, Vector3 position)
	{
		return Play(audioClip, volume);
	}

	Sound Play(AudioClip clip, float volume)
	{
		if (clip == null)
		{
			return null;
		}
		AudioSource source = null;
		foreach (Sound s in mSounds)
		{
			if (!s.m_AudioSource.isPlaying)
			{
				s.m_IsAvailable = false;
				source = s.m_AudioSource;
				mSounds.Remove(s);
				break;
			}
		}
		if (source == null)
		{
			source = gameObject.AddComponent<AudioSource>();
		}
		Sound sound = new Sound();
		sound.m_AudioSource = source;
		sound.m_IsAvailable = true;
		sound.mVolume = volume;
		source.clip = clip;
		source.volume = IsMute() ? 0f : volume;
		source.Play();
		mSounds.Add(sound);
		return sound;
	}
}
