/*
 * Drives the level select screen, switching between a world-select view of closed books and a
 * level-select view of one open book. Start places the camera according to the last played world
 * and the previous scene. Update handles shortcut keys, opens or closes a book on input, and
 * animates the camera between the closed and open views while timer is nonzero. Level buttons
 * reach GoToLevel by message, and external calls rebuild books through ResetBook. A level blocked
 * by a missing item waits in pendingLevel until GoToPendingLevel loads it.
 */
using UnityEngine;
using AdventureTime;

public class LevelSelectController : MonoBehaviour {

	public GameObject[] books;
	public Transform[] closedBookPositions;
	public GameObject openBook;
	public GameObject worldSelectTouchController;
	public GameObject levelSelectTouchController;
	public float openBookCenterSpeed;
	public Transform bookClosedCameraPosition;
	public Transform bookOpenCameraPosition;
	public AudioClip bookOpenSound;
	public AudioClip bookCloseSound;
	public float closeBookSoundDelay;
	public AudioClip clickLevelSound;
	public AudioClip levelLockedSound;
	public LevelSelectFingerSelection levelSelectFinger;
	
	private enum State {
		WorldSelect,
		LevelSelect
	}
	
	private State state;
	
	private int selectedWorld;
	
	/// <summary>
	/// -1 means no level is waiting on an item; GoToLevel sets it and GoToPendingLevel consumes it.
	/// </summary>
	private int pendingLevel = -1; 
	
	private GameObject cameraObject;
	
	/// <summary>
	/// Spacing between the first two closed books; dividing the camera's x by it gives the world
	/// under the camera.
	/// </summary>
	private float bookDistance;
	
	/// <summary>
	/// The open view's x offset from a closed book, measured at book 0 and applied to every book.
	/// </summary>
	private float openBookOffset;
	
	/// <summary>
	/// Start time of a camera move, or 0 when no move is running.
	/// </summary>
	private float timer;
	
	private bool showNotes;
	
	private AudioDirector audioDirector;
	
	void Start () {
		
		cameraObject = GameObject.FindWithTag("MainCamera");
		
		bookDistance = closedBookPositions[1].position.x - closedBookPositions[0].position.x;
		openBookOffset = openBook.transform.position.x - closedBookPositions[0].position.x;
		
		worldSelectTouchController.SetActive(true);
		levelSelectTouchController.SetActive(false);
		
		for (int i = 0; i < books.Length; i++) {
			if (books[i].animation) {
				books[i].animation.Play("close");
				// Jumping each close animation to its end makes every book appear closed on the
				// first frame.
				books[i].animation["close"].normalizedTime = 1f;
			}
		}
		cameraObject.transform.position = bookClosedCameraPosition.position;
		cameraObject.transform.rotation = bookClosedCameraPosition.rotation;
		
		audioDirector = AudioDirector.GetDirector();
		
		GameProgression gameProgression = GameProgression.Instance;
		
		int lastPlayedWorld = gameProgression.CurrentWorld;
		
		if (lastPlayedWorld == -1) {
			state = State.WorldSelect;
		}
		else {
			// If coming from an existing level scene...
			if (gameProgression.GetPreviousSceneIndex() >= (int)GameProgression.Levels.Level1_1) {
				// After a boss level of a completed world, the camera moves on to the next world's
				// pane if there is one. After any other level, that world's book opens.
				if (gameProgression.IsBossLevel(gameProgression.GetPreviousSceneIndex()) &&
					gameProgression.IsWorldCompleted(lastPlayedWorld)) {
					SelectWorld(lastPlayedWorld);
					if (lastPlayedWorld + 1 < books.Length) {
						ScrollToWorld(lastPlayedWorld + 1);
					}
				}
				else {
					SelectWorld(lastPlayedWorld);
					// ShowWorld starts a timed move, but ShowLevelSelect clears timer right away,
					// so the camera jumps straight to the open view.
					ShowWorld(lastPlayedWorld, false);
					state = State.LevelSelect;
					ShowLevelSelect();
				}
			}
			else if (gameProgression.IsWorldCompleted(lastPlayedWorld)) {
				SelectWorld(lastPlayedWorld);
				if (lastPlayedWorld + 1 < books.Length) {
					ScrollToWorld(lastPlayedWorld + 1);
				}
			}
			else if (GameProgression.Instance.IsWorldLocked(lastPlayedWorld)) {
				SelectWorld(lastPlayedWorld);
			}
			else {
				SelectWorld(lastPlayedWorld);
				ShowWorld(lastPlayedWorld, false);
				state = State.LevelSelect;
				ShowLevelSelect();
			}
		}
		
		showNotes = true;
	}
	
	public void TriggerStoreButton() {
		GameProgression.Instance.GoToStore();
	}
	
	public void TriggerCardButton() {
		GameProgression.Instance.GoToCards();
	}
	
	public void TriggerAchievementsButton() {
		GameProgression.Instance.GoToAchievements();
	}
	
	void Update() {
		
		// Notes are shown once, on the first Update in which GameProgression reports no load in
		// progress.
		if (showNotes && !GameProgression.Instance.LoadInProgress()) {
			PlatformTools.Instance.ShowNotes();
			showNotes = false;
		}
		
		InputManager input = InputManager.Instance;
		
		if (input.GetReleaseTriggered(
				Constants.ActionToKey(Constants.ActionKeyMap.Store))) {
			TriggerStoreButton();
		}
		else if (input.GetReleaseTriggered(
				Constants.ActionToKey(Constants.ActionKeyMap.Restart))) {
			// Here the Restart key opens the cards screen and the Code key opens achievements.
			TriggerCardButton();
		}
		else if (input.GetReleaseTriggered(
				Constants.ActionToKey(Constants.ActionKeyMap.Code))) {
			TriggerAchievementsButton();
		}
		else if (state == State.WorldSelect) {
			if (timer > 0) {
				// step grows by openBookCenterSpeed per second and is eased by Hermite. Example:
				// speed 2 ends the move after half a second, when step passes 1 and ShowClosedBook
				// sets the final pose.
				float step = (Time.time - timer) * openBookCenterSpeed;
				float position = Mathfx.Hermite(0f, 1f, step);
				Vector3 cameraPosition = cameraObject.transform.position;
				
				float start = closedBookPositions[selectedWorld].position.x + openBookOffset;
				float end = closedBookPositions[selectedWorld].position.x;
				
				cameraPosition.x = Mathf.Lerp(start, end, position);
				cameraPosition.y = Mathf.Lerp(bookOpenCameraPosition.position.y,
											  bookClosedCameraPosition.position.y, position);
				cameraPosition.z = Mathf.Lerp(bookOpenCameraPosition.position.z,
											  bookClosedCameraPosition.position.z, position);
				cameraObject.transform.position = cameraPosition;
				cameraObject.transform.rotation = Quaternion.Lerp(bookOpenCameraPosition.rotation,
				   bookClosedCameraPosition.rotation, position);
				
				if (step > 1) {
					ShowClosedBook();
				}
			}
			else if (input.GetTriggered(Constants.
				ActionToKey(Constants.ActionKeyMap.Jump))) {
				// Rounds to the nearest book. Example: bookDistance 10 and camera x 21 give world
				// 2; this matches only if books sit at whole multiples of bookDistance from x 0.
				int world =
					Mathf.RoundToInt(cameraObject.transform.position.x / bookDistance);
				// need to force a release here
				InputManager.Instance.
					KeyEvent(Constants.
					ActionToKey(Constants.ActionKeyMap.Jump), InputManager.KeyEventType.Released);
				// World 0 always opens. A later locked world shows the upsell splash instead, told
				// whether the world before it is completed.
				if (world > 0 && GameProgression.Instance.IsWorldLocked(world)) {
					bool previousWorldCompleted = 
								GameProgression.Instance.IsWorldCompleted(world - 1);
					PlatformTools.Instance.ShowUpsellSplash(world, previousWorldCompleted);
				}
				else
					ShowWorld(world, true);
			}
			else if (input.GetTriggered(Constants.
				ActionToKey(Constants.ActionKeyMap.Menu_Back))) {
				GameProgression.Instance.GoToTitle();
			}
		}
		else if (state == State.LevelSelect) {
			if (timer > 0) {
				float step = (Time.time - timer) * openBookCenterSpeed;
				float position = Mathfx.Hermite(0f, 1f, step);
				Vector3 cameraPosition = cameraObject.transform.position;
				
				float start = closedBookPositions[selectedWorld].position.x;
				float end = closedBookPositions[selectedWorld].position.x + openBookOffset;
				
				cameraPosition.x = Mathf.Lerp(start, end, position);
				cameraPosition.y = Mathf.Lerp(bookClosedCameraPosition.position.y,
											  bookOpenCameraPosition.position.y, position);
				cameraPosition.z = Mathf.Lerp(bookClosedCameraPosition.position.z,
											  bookOpenCameraPosition.position.z, position);
				cameraObject.transform.position = cameraPosition;
				cameraObject.transform.rotation = Quaternion.Lerp(bookClosedCameraPosition.rotation,
				   bookOpenCameraPosition.rotation, position);
				
				if (step > 1) {
					ShowLevelSelect();
				}
			}
			else if (input.GetTriggered(Constants.
				ActionToKey(Constants.ActionKeyMap.Menu_Back))) {
				// Reverses ShowWorld: it swaps the touch controllers back, plays the close
				// animation with its sound delayed, slides earlier books back by +1 and starts the
				// closing camera move.
				input.EatTouchTriggered(0);
				worldSelectTouchController.SetActive(true);
				levelSelectTouchController.SetActive(false);
				state = State.WorldSelect;
				books[selectedWorld].animation.Play("close");
				Invoke("BookClosed", closeBookSoundDelay);
				
				for (int i = selectedWorld - 1; i >= 0; i--) {
					books[i].SendMessageUpwards("SlideAway", 1);
				}
				
				timer = Time.time;
				
				levelSelectFinger.Hide();
			}
		}
	}
	
	/// <summary>
	/// Reached by SendMessage from LevelSelectButton and ignored outside LevelSelect. Index -1
	/// opens the cards screen. An unlocked level missing its required item is stored in
	/// pendingLevel while the dialog shows. A locked level plays the locked sound, and a Knightmare
	/// one also shows its dialog.
	/// </summary>
	private void GoToLevel(int index) {
		pendingLevel = -1;
		
		if (state == State.LevelSelect) {
			Logger.Log("Loading Level: " + selectedWorld + "-" + index);
			if (index == -1) {
				audioDirector.PlayOneShot(clickLevelSound);
				GameProgression.Instance.GoToCards();
			}
			else if (!GameProgression.Instance.IsLevelLocked(selectedWorld, index)) {
				audioDirector.PlayOneShot(clickLevelSound);
				string itemRequired;
				if (MasterOfUnlocking.Instance.
					ItemRequirementsMet(selectedWorld, index, out itemRequired)) {
					GameProgression.Instance.GoToLevel(selectedWorld, index);
				}
				else {
					pendingLevel = index;
					PlatformTools.Instance.ShowItemRequiredDialog(itemRequired);
				}
			}
			else {
				audioDirector.PlayOneShot(levelLockedSound, true);
				if (GameProgression.Instance.IsKnightmareLevel(selectedWorld, index)) {
					PlatformTools.Instance.ShowKnightmareLockedDialog();
				}
			}
		}
	}
	
	private void SelectWorld(int index) {
		Vector3 cameraPosition = bookClosedCameraPosition.position;
		// Places the closed view over the given book and shows its pane without changing state.
		cameraPosition.x = closedBookPositions[index].position.x;
		cameraObject.transform.position = cameraPosition;
		cameraObject.transform.rotation = bookClosedCameraPosition.rotation;
		worldSelectTouchController.SendMessage("ShowPane", index);
	}
	
	public void PlayPreviewExternal(string ignore) {
		// The string argument is not read; level 0 of the world under the camera loads.
		int world = Mathf.RoundToInt(cameraObject.transform.position.x / bookDistance);
		GameProgression.Instance.GoToLevel(world, 0);
	}
	
	private void ShowWorld(int index, bool animate) {
		if (animate) {
			books[index].animation.Play("open");
			audioDirector.PlayOneShot(bookOpenSound);
		}
		
		// Books before the chosen one slide by -slideDistance; closing a book slides them back by
		// +1.
		for (int i = index - 1; i >= 0; i--) {
			books[i].SendMessageUpwards("SlideAway", -1);
		}
		
		worldSelectTouchController.SetActive(false);
		levelSelectTouchController.SetActive(true);
		state = State.LevelSelect;
		timer = Time.time;
		selectedWorld = index;
	}
	
	private void ScrollToWorld(int index) {
		worldSelectTouchController.SendMessage("SnapToPane", index);
	}
	
	private void ShowLevelSelect() {
		timer = 0;
		Vector3 cameraPosition = bookOpenCameraPosition.position;
		cameraPosition.x = closedBookPositions[selectedWorld].position.x + openBookOffset;
		cameraObject.transform.position = cameraPosition;
		cameraObject.transform.rotation = bookOpenCameraPosition.rotation;
		books[selectedWorld].animation.Play("open");
		// Forces the open animation to its last frame so the book appears fully open at once.
		books[selectedWorld].animation["open"].normalizedTime = 1f;
		
		levelSelectFinger.SelectBook(selectedWorld, books[selectedWorld]);
	}
	
	private void ShowClosedBook() {
		timer = 0;
		Vector3 cameraPosition = bookClosedCameraPosition.position;
		cameraPosition.x = closedBookPositions[selectedWorld].position.x;
		cameraObject.transform.position = cameraPosition;
		cameraObject.transform.rotation = bookClosedCameraPosition.rotation;
		
		levelSelectFinger.Hide();
	}
	
	private void BookClosed() {
		audioDirector.PlayOneShot(bookCloseSound);
	}
	
	public void WorldUnlockedExternal(string whichString) {
		// int.Parse throws on a string that is not a whole number, and the parsed index must lie
		// within books.
		int which = int.Parse(whichString);
		books[which].SendMessageUpwards("ResetBook");
	}
	
	public void InventoryChanged() {
		for (int i = 0; i < books.Length; i++) {
			// SendMessageUpwards reaches a ResetBook on each book object or any of its parents.
			books[i].SendMessageUpwards("ResetBook");
		}
	}
	
	public void GoToPendingLevel() {
		// Loads the pending level in the currently selected world, then clears the pending value.
		if (pendingLevel >= 0) {
			GameProgression.Instance.GoToLevel(selectedWorld, pendingLevel);	
			pendingLevel = -1;
		}
	}
}
