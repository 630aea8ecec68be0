// Stands in for Unity's audio: AudioSource, AudioClip. Nothing is heard: a playing source's time runs on
// real time (Simulation.cs) until its clip ends, unless it loops.
namespace UnityEngine {
	public class AudioClip : Object {
		public float length { get; set; }
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop, playOnAwake = true;
		public float volume = 1f, pan, panLevel = 1f, minDistance = 1f, maxDistance = 500f, time;
		public int priority = 128;
		public bool isPlaying { get; internal set; }
		public void Play() { isPlaying = clip != null; time = 0f; }
		public void Stop() { isPlaying = false; time = 0f; }
		public void Pause() { isPlaying = false; }
		internal void Advance(float dt) {
			if (!isPlaying) return;
			if (clip == null) { Stop(); return; }
			time += dt;
			if (time < clip.length) return;
			if (loop && clip.length > 0f) time %= clip.length;
			else Stop();
		}
	}
}
