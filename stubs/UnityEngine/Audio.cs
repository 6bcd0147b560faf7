// Part of the Unity engine stand-in: audio (no sound output; a log line says what a person would hear).
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, maxDistance = 500;
		public bool loop, mute, playOnAwake = true;

		// Unity plays such a source when it is enabled.
		void OnEnable() { if (playOnAwake && clip != null) Play(); }

		public void Play()
		{
			if (clip != null && !mute && volume > 0)
				EngineHost.Host.log("sound: " + clip.name + (loop ? " (loop)" : "") + " at volume " + volume);
		}

		public void Stop() { }
	}
}
