using UnityEngine;

/// <summary>
/// Plays one looping clip at a time (the wall-slide or slide loop) on its own AudioSource, either
/// at once or fading in and out over fadeTime.
/// </summary>
public class AudioMixer : MonoBehaviour {
	
	public enum PlayMode {
		Immediate,
		Fade,
	}
	
	public float fadeTime = 0.2f;
	public float volume = 1f;
	
	AudioSource source;
	float targetVolume;
	
	public AudioSource Source {
		get { return source; }
	}
	
	void Awake () {
		source = gameObject.AddComponent<AudioSource>();
		source.playOnAwake = false;
		source.loop = true;
	}
	
	/// <summary>
	/// Replaces the current loop with clip. Nothing plays while the sound setting is off.
	/// </summary>
	public void PlayLooping(AudioClip clip, PlayMode mode) {
		if (!InventoryManager.Instance.GetSoundOn()) {
			return;
		}
		if (source.clip != clip || !source.isPlaying) {
			source.clip = clip;
			source.volume = (mode == PlayMode.Fade) ? 0f : volume;
			source.Play();
		}
		targetVolume = volume;
	}
	
	/// <summary>
	/// Stops the loop, at once or once it has faded out.
	/// </summary>
	public void EndLooping(PlayMode mode) {
		targetVolume = 0f;
		if (mode == PlayMode.Immediate) {
			source.volume = 0f;
			source.Stop();
		}
	}
	
	void Update () {
		if (source.isPlaying && source.volume != targetVolume) {
			float step = (fadeTime > 0f) ? volume * Time.deltaTime / fadeTime : volume;
			source.volume = Mathf.MoveTowards(source.volume, targetVolume, step);
			if (source.volume == 0f && targetVolume == 0f) {
				source.Stop();
			}
		}
	}
}
