// Stands in for Unity's audio: AudioSource, AudioClip, AudioListener. Nothing is heard: a playing source's time runs on
// real time (Simulation.cs) until its clip ends, unless it loops.
namespace UnityEngine {
	public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }

	public class AudioClip : Object {
		public float length { get; set; }
		public int samples, channels = 1, frequency = 44100;
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop, mute, playOnAwake = true, ignoreListenerVolume;
		public float volume = 1f, pitch = 1f, pan, panLevel = 1f, minDistance = 1f, maxDistance = 500f, time;
		public int priority = 128;
		public AudioRolloffMode rolloffMode;
		public bool isPlaying { get; internal set; }
		public void Play() { isPlaying = clip != null; time = 0f; }
		public void Play(ulong delay) => Play();
		public void Stop() { isPlaying = false; time = 0f; }
		public void Pause() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
		internal void Advance(float dt) {
			if (!isPlaying) return;
			if (clip == null) { Stop(); return; }
			time += dt;
			if (time < clip.length) return;
			if (loop && clip.length > 0f) time %= clip.length;
			else Stop();
		}
	}

	public class AudioListener : Behaviour {
		public static float volume = 1f;
		public static bool pause;
	}
}
