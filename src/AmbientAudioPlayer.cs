using UnityEngine;

public class AmbientAudioPlayer : MonoBehaviour {
	public AudioClip[] clips;
	public float minDelayBetweenClips;
	public float maxDelayBetweenClips;
	public bool treatAs3D;
	public bool loop;
	private AudioDirector audioDirector;
	private float nextClipTime;
	
	void Awake() {
		// Loop mode plays only clips[0]; clips must hold at least one clip in either mode.
		if (loop) {
			audio.loop = true;
			audio.clip = clips[0];
		}
	}
	
	// Use this for initialization
	void Start () {
		audioDirector = AudioDirector.GetDirector();
	}
	
	// Update is called once per frame
	void Update () {
		// nextClipTime starts at 0, so the first clip plays on the first frame; later gaps fall
		// between min and max delay.
		if (!loop && Time.time > nextClipTime) {
			AudioClip clip = clips[Random.Range(0, clips.Length)];
			if (audioDirector && audio && clip) {
				if (treatAs3D) {
					audioDirector.PlayOneShot3D(clip, audio, true);
				} else {
					audioDirector.PlayOneShot(clip, audio, true);
				}
			}
			
			nextClipTime = Time.time + Random.Range(minDelayBetweenClips, maxDelayBetweenClips);
		} else if (loop) {
			// turn the audio on if it isn't playing, off if it is playing depending or sound being on
			if (InventoryManager.Instance.GetSoundOn() && !audio.isPlaying) {
				audio.Play();
			} else if (!InventoryManager.Instance.GetSoundOn() && audio.isPlaying) {
				audio.Stop();
			}
		}
	}
}
