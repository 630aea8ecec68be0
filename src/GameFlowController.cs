using UnityEngine;
using AdventureTime;

/// <summary>
/// Per-level flow: pausing and the choices of the HUD's pause and results menus. The object is
/// named "Game Flow Controller" (GameProgression finds it by name) and tagged
/// "GameFlowController" (the HUD finds it by tag).
/// </summary>
public class GameFlowController : MonoBehaviour {

	/// <summary>
	/// The level's Time.timeScale, applied by GameProgression when the load completes and on
	/// resume.
	/// </summary>
	public float timeScale = 1.0f;

	private bool paused;

	public float TimeScale {
		get { return timeScale; }
	}

	public bool Paused {
		get { return paused; }
	}

	/// <summary>
	/// No tutorial runs in these scripts, so this stays false.
	/// </summary>
	public bool TutorialActive {
		get { return false; }
	}

	/// <summary>
	/// The Pause key pauses a running level and resumes a paused one. While a load or the level
	/// end holds time at 0 it is ignored.
	/// </summary>
	void Update () {
		InputManager input = InputManager.Instance;
		InputManager.KeyType pauseKey = Constants.ActionToKey(Constants.ActionKeyMap.Pause);
		if (input.GetTriggered(pauseKey)) {
			if (paused) {
				input.EatTriggered(pauseKey);
				TriggerPause(false);
			} else if (Time.timeScale > 0 && GameProgression.Instance.IsGameRunning()) {
				input.EatTriggered(pauseKey);
				TriggerPause(true);
			}
		}
	}

	public void TriggerPause (bool pause) {
		Logger.Log(pause ? "Game paused" : "Game resumed");
		paused = pause;
		Time.timeScale = pause ? 0.0f : timeScale;
		PlatformTools.Instance.SetGameState(pause ? "paused" : "playing");
	}

	public void TriggerNextLevel () {
		Unpause();
		GameProgression.Instance.GoToNextLevel();
	}

	public void TriggerGoToStore () {
		Unpause();
		GameProgression.Instance.GoToStore();
	}

	public void TriggerGoToLevelSelect () {
		Unpause();
		GameProgression.Instance.GoToLevelSelect();
	}

	public void TriggerRestart () {
		Unpause();
		GameProgression.Instance.ResetLevel();
	}

	/// <summary>
	/// Toggles the sound setting, saves it and applies it to the Audio Director.
	/// </summary>
	public void TriggerSound () {
		InventoryManager inventory = InventoryManager.Instance;
		inventory.SetSoundOn(!inventory.GetSoundOn());
		inventory.Save();
		AudioDirector director = AudioDirector.GetDirector();
		if (director) {
			director.ToggleSound();
		}
	}

	/// <summary>
	/// Leaving the level from the pause menu ends the pause; the load then stops time itself.
	/// </summary>
	void Unpause () {
		if (paused) {
			TriggerPause(false);
		}
	}
}
