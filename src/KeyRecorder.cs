using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps what the knight reports for a replay: the sounds it chose, the ends of its loops and the
/// objects it spawned, each with the time it happened.
/// </summary>
public class KeyRecorder : MonoBehaviour {
	
	public class Entry {
		public float time;
		public AudioClip clip;
		public bool loops;
		public bool loopEnd;
		public GameObject prefab;
		public Vector3 position;
	}
	
	List<Entry> entries = new List<Entry>();
	
	public List<Entry> Entries {
		get { return entries; }
	}
	
	public void RecordAudio(AudioClip clip, bool loops) {
		entries.Add(new Entry { time = Time.time, clip = clip, loops = loops });
	}
	
	public void RecordLoopEnd() {
		entries.Add(new Entry { time = Time.time, loopEnd = true });
	}
	
	public void RecordSpawn(GameObject prefab, Vector3 position) {
		entries.Add(new Entry { time = Time.time, prefab = prefab, position = position });
	}
}
