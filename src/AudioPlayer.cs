/*
 * A single audio player that survives scene loads: the first instance keeps itself, and any later
 * one destroys its own object. Each sound name gets one source on its first play, which is cached
 * and reused; music shares one looping source. Sound on/off and volume are kept in fields so that
 * sources made later start with the current settings.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the named sounds and the music on audio sources of its own; clips are loaded by name from
/// Resources/Sounds, a blank clip standing in for a missing one.
/// </summary>
public class AudioPlayer : MonoBehaviour
{
	public static AudioPlayer instance;

	private AudioSource musicSource;
	private Dictionary<string, AudioSource> sounds = new Dictionary<string, AudioSource>();
	private bool soundOn = true;
	private float soundVolume = 1f;

	void Awake()
	{
		if (instance != null)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
		musicSource = gameObject.AddComponent<AudioSource>();
		musicSource.loop = true;
		musicSource.playOnAwake = false;
	}

	private AudioClip loadClip(string clipName)
	{
		AudioClip clip = Resources.Load<AudioClip>("Sounds/" + clipName);
		if (clip == null)
		{
			clip = AudioClip.Create(clipName, 1, 1, 44100, false);
		}
		return clip;
	}

	public void playSound(string soundName)
	{
		AudioSource source;
		if (!sounds.TryGetValue(soundName, out source))
		{
			// The source hangs under this player and is heard up to 500. Names ending in "_loop"
			// loop. It is not started here; the Play below starts it.
			source = createSoundSource(transform, 500, soundVolume, loadClip(soundName), soundName.EndsWith("_loop"), false);
			sounds[soundName] = source;
		}
		// Volume and mute are set again on every play, so a cached source follows any change made
		// since it was created.
		source.volume = soundVolume;
		source.mute = !soundOn;
		source.Play();
	}

	public void stopSound(string soundName)
	{
		AudioSource source;
		if (sounds.TryGetValue(soundName, out source))
		{
			source.Stop();
		}
	}

	public void playMusic(string musicName)
	{
		musicSource.clip = loadClip(musicName);
		musicSource.Play();
	}

	public void updateMusicState(bool on)
	{
		musicSource.mute = !on;
	}

	public void updateSoundState(bool on)
	{
		// The flag is stored as well as applied, so sources created later start muted or unmuted
		// to match.
		soundOn = on;
		foreach (AudioSource source in sounds.Values)
		{
			source.mute = !on;
		}
	}

	public void setMusicVolume(float volume)
	{
		musicSource.volume = volume;
	}

	public void setSoundVolume(float volume)
	{
		soundVolume = volume;
		foreach (AudioSource source in sounds.Values)
		{
			source.volume = volume;
		}
	}

	/// <summary>
	/// A new object under parent with an audio source for clip, heard up to maxDistance.
	/// </summary>
	public AudioSource createSoundSource(Transform parent, float maxDistance, float volume, AudioClip clip, bool loop, bool play)
	{
		GameObject go = new GameObject(clip != null ? clip.name : "Sound");
		go.transform.SetParent(parent, false);
		AudioSource source = go.AddComponent<AudioSource>();
		source.playOnAwake = false;
		source.maxDistance = maxDistance;
		source.volume = volume;
		source.clip = clip;
		source.loop = loop;
		source.mute = !soundOn;
		if (play)
		{
			source.Play();
		}
		return source;
	}
}
