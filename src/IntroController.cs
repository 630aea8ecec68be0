using UnityEngine;
using System.Collections;

/// <summary>
/// Controller for the intro sequence.
/// </summary>
public class IntroController : MonoBehaviour {

	public float autoPlayTime; 
	
	void Awake() {
		// Survives the level loads it triggers.
		DontDestroyOnLoad (gameObject);
	}
	
	void Start() {
		gameObject.name = "Intro Sequence Controller";
		PlatformTools.Instance.PreloadIntroView();
		StartCoroutine(WaitForAutoplay());
	}
	
	private bool introComplete = false;
	private static int INTRO_VIEW_STEP_COUNT = 2;
	
	void CompleteIntro() {
		introComplete = true;
	}
	
	IEnumerator WaitForAutoplay() {
		// Wait for the level to load
		while(GameProgression.Instance.LoadInProgress()) {
			yield return null;
		}
		introComplete = false;
		// e.g. autoPlayTime 6 with 2 steps gives 3 s per step.
		float stepTime = autoPlayTime / INTRO_VIEW_STEP_COUNT;
		
		// Then spawn the next level and continue
		GameProgression.Instance.GoToAutoPlay();
		// Waits one frame before polling LoadInProgress.
		yield return null;

		// Wait for that level to load
		while(GameProgression.Instance.LoadInProgress()) {
			yield return null;
		}
				
		// For browsers, finally take over the top bit of the screen
		PlatformTools.Instance.ShowIntroView();
		
		int step = 0;
		while(step < INTRO_VIEW_STEP_COUNT) {
			PlatformTools.Instance.SetIntroViewStep(step);
			// Scaled time; timeScale is still 1 here.
			yield return new WaitForSeconds(stepTime);
			++step;
		}
		
		// The loop showed steps 0 through count-1; this sets the final step.
		PlatformTools.Instance.SetIntroViewStep(INTRO_VIEW_STEP_COUNT);
		
		// pause the music
		GameObject music = GameObject.Find("Music Controller");
		if( music ) {
			MusicController musicController = music.GetComponent<MusicController>();
			musicController.PauseMusic();
		}
		
		// pause the game in place
		Time.timeScale = 0;
		
		// Wait until we are told the intro is done
		while(introComplete == false) {
			// yield null still resumes every frame with timeScale 0, where WaitForSeconds would
			// stall; only CompleteIntro ends this wait.
			yield return null;
		}
		
		// unpause the game
		Time.timeScale = 1;
		
		// go ahead and play where the user left off
		GameProgression.Instance.GoToLevelSelect();
		// Removed explicitly, since DontDestroyOnLoad would otherwise keep it.
		Destroy(gameObject);
	}
}
