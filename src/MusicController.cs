using UnityEngine;

/// <summary>
/// Plays the music track of the loaded scene on its own AudioSource. It lives in the startup
/// scene and is kept across loads, since GameProgression caches it once.
/// </summary>
public class MusicController : MonoBehaviour {

	/// <summary>
	/// Tracks by scene kind: the title, the menu scenes (level select, store, cards,
	/// achievements) and one per world for the gameplay levels. An empty entry means silence.
	/// </summary>
	public AudioClip titleMusic;
	public AudioClip menuMusic;
	public AudioClip[] worldMusic;
	public AudioClip victoryMusic;

	private bool started;

	void Awake () {
		DontDestroyOnLoad(gameObject);
		audio.playOnAwake = false;
		audio.loop = true;
	}

	/// <summary>
	/// Follows the sound setting while a track is started: off silences it, on resumes it.
	/// </summary>
	void Update () {
		bool soundOn = InventoryManager.Instance.GetSoundOn();
		if (!soundOn && audio.isPlaying) {
			audio.Pause();
		} else if (soundOn && started && audio.loop && audio.clip && !audio.isPlaying) {
			audio.Play();
		}
	}

	/// <summary>
	/// The track for a scene index, or null for the startup scene.
	/// </summary>
	AudioClip TrackFor (int sceneIndex) {
		AudioClip track = null;
		if (sceneIndex >= (int)GameProgression.Levels.Level1_1) {
			int world = GameProgression.Instance.GetLevelWorld(sceneIndex - (int)GameProgression.Levels.Level1_1);
			if (world >= 0 && world < worldMusic.Length) {
				track = worldMusic[world];
			}
		} else if (sceneIndex == (int)GameProgression.Levels.Title) {
			track = titleMusic;
		} else if (sceneIndex > (int)GameProgression.Levels.Title) {
			track = menuMusic;
		}
		return track;
	}

	/// <summary>
	/// Called as a load starts, with time already stopped. The track keeps playing when the next
	/// scene uses the same one.
	/// </summary>
	public void EndMusic (int currentSceneIndex, int nextSceneIndex) {
		if (audio.clip != TrackFor(nextSceneIndex) || !audio.loop) {
			started = false;
			audio.Stop();
		}
	}

	/// <summary>
	/// Chooses the loaded scene's track. A track still playing from the previous scene goes on.
	/// </summary>
	public void LoadMusic (int sceneIndex) {
		AudioClip track = TrackFor(sceneIndex);
		if (audio.clip != track || !audio.loop) {
			started = false;
			audio.Stop();
			audio.clip = track;
			audio.loop = true;
		}
	}

	/// <summary>
	/// Starts the chosen track when sound is on.
	/// </summary>
	public void StartMusic () {
		started = true;
		if (audio.clip && !audio.isPlaying && InventoryManager.Instance.GetSoundOn()) {
			audio.Play();
		}
	}

	public void PauseMusic () {
		started = false;
		audio.Pause();
	}

	/// <summary>
	/// Replaces the track with the victory tune, played once.
	/// </summary>
	public void PlayVictory () {
		started = false;
		audio.Stop();
		audio.clip = victoryMusic;
		audio.loop = false;
		if (victoryMusic && InventoryManager.Instance.GetSoundOn()) {
			audio.Play();
		}
	}
}
