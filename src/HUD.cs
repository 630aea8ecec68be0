/*
 * Drives the on-screen HUD from an array of sprite definitions indexed by HudSpriteIndex. Awake
 * creates each sprite through the SpriteManager, looks up the player's inventory and motion
 * components and the GameFlowController, and hides everything except the gameplay buttons. Each
 * Update spins and tints the gear spiral by remaining life and blinks a warning. It switches to a
 * wound-down state once the inventory reports time over, and shows or hides the touch buttons as
 * pause and platform require. It also mirrors held actions as selected overlays and opens or
 * closes the pause menu. While the pause or results menu is visible, UpdatePauseSelection moves a
 * glow highlight with directional input and fires flow-controller actions on Jump.
 */
using UnityEngine;
using AdventureTime;

/// <summary>
/// Controls all of the HUD elements on screen.
/// </summary>
public class HUD : MonoBehaviour {

	/// <summary>
	/// Index values for all HUD elements, used by the SpriteManager.
	/// </summary>
	public enum HudSpriteIndex {
		// The actual sprite elements we manipulate
		Restart,
		/// <summary>
		/// Each button value is followed by its Selected overlay. The values are cast straight to
		/// array indices, so inserting one shifts every later index.
		/// </summary>
		ShieldButton,
		ShieldButtonSelected,
		SlideButton,
		SlideButtonSelected,
		JumpButton,
		JumpButtonSelected,
		AttackButton,
		AttackButtonSelected,
		PauseButton,
		PauseIcon,
		LevelSelect,
		Upgrade,
		ExclamationPoint,
		NextLevel,
		Sound,
		// The pause menu indicators
		LevelSelectGlow,
		NextLevelGlow,
		UpgradeGlow,
		PauseGlow,
		RestartGlow,
		SoundGlow
	};
	
	public SpriteManager spriteMan;
	
	/// <summary>
	/// Indexed by (int)HudSpriteIndex, so it needs one entry per enum value in enum order. Lookups
	/// up to SoundGlow are not bounds-checked.
	/// </summary>
	public SpriteDefinition[] sprites;
	/// <summary>
	/// Optional; when unassigned, Update skips the life display and the exclamation-point blink
	/// entirely.
	/// </summary>
	public Transform gearSpiral;
	
	public float gearSpiralRotationSpeed;
	/// <summary>
	/// Life fraction below which the exclamation point blinks. At the default 0 it appears only if
	/// the fraction goes negative.
	/// </summary>
	public float showExclamationPointCutoff = 0.0f; // ExclamationPoint
	/// <summary>
	/// Half-period of the blink in seconds, used by the sine test in Update.
	/// </summary>
	public float exclamationPointBlinkSpeed;
	
	public GameObject windDownMesh;
	public GameObject grayTint;
	public GameObject whiteTint;
	
	private KnightInventory inventory;
	private KnightMotion motion;
	/// <summary>
	/// Latched true once the wind-down state is entered and never cleared here. It stops later
	/// button toggling and press feedback.
	/// </summary>
	private bool timeOver;
	/// <summary>
	/// Whether the gameplay buttons are meant to be visible, so Update acts only when the wanted
	/// state differs from this.
	/// </summary>
	private bool buttonsShowing = true;
	
	private GameFlowController gameFlowController;
	
	public enum Flash {
		White,
		Gray
	};
	
	/// <summary>
	/// Highlighted menu entry. It is set to PauseIcon when pause opens and to NextLevel by
	/// ShowLevelResultsButtons, then moved by UpdatePauseSelection.
	/// </summary>
	private HudSpriteIndex currentSelection;
	
	void Awake() {

		// In case some people aren't built at 1024x768
		GameObjectUtil.ResizeGUIObjects(gameObject);

		// Sprites are created first, so every later Show and Hide in Awake, Start and Update acts
		// on sprites the SpriteManager has made.
		CreateSprites();
		
		GameObject knight = GameObject.FindWithTag("Player");
		if( knight ) {
			inventory = knight.GetComponent<KnightInventory>();
			motion = knight.GetComponent<KnightMotion>();
		}
		// A missing inventory is only logged and Awake carries on. A missing motion component or
		// flow controller leaves its field null with no message.
		if( !inventory ) {
			Logger.Log("Knight Inventory could not be found!");
		}
		
		GameObject gameLogicObj = GameObject.FindWithTag("GameFlowController");
		if(gameLogicObj) {
			gameFlowController = gameLogicObj.GetComponent<GameFlowController>();
		}
		
		// Put these aside until we need them
		sprites[(int)HudSpriteIndex.PauseIcon].Hide();
		sprites[(int)HudSpriteIndex.LevelSelect].Hide();
		sprites[(int)HudSpriteIndex.Upgrade].Hide();
		sprites[(int)HudSpriteIndex.Restart].Hide();
		sprites[(int)HudSpriteIndex.ExclamationPoint].Hide();
		sprites[(int)HudSpriteIndex.NextLevel].Hide();
		sprites[(int)HudSpriteIndex.Sound].Hide();
		sprites[(int)HudSpriteIndex.LevelSelectGlow].Hide();
		sprites[(int)HudSpriteIndex.NextLevelGlow].Hide();
		sprites[(int)HudSpriteIndex.UpgradeGlow].Hide();
		sprites[(int)HudSpriteIndex.PauseGlow].Hide();
		sprites[(int)HudSpriteIndex.RestartGlow].Hide();
		sprites[(int)HudSpriteIndex.SoundGlow].Hide();

		// Both tints start off. Pause turns whiteTint on, time over turns grayTint on, and
		// ToggleFlash lets other code switch either.
		whiteTint.SetActive(false);
		grayTint.SetActive(false);
		
		// Matches the gameplay buttons left visible above. If they should not show, Update sees
		// the mismatch and hides them on its first frame.
		buttonsShowing = true;
		
		// Stays hidden until Update sees inventory.TimeOver.
		windDownMesh.SetActive(false);
	}

	// Use this for initialization
	void Start () {
		// Hide the selected button states for now
		sprites[(int)HudSpriteIndex.ShieldButtonSelected].Hide();
		sprites[(int)HudSpriteIndex.SlideButtonSelected].Hide();
		sprites[(int)HudSpriteIndex.AttackButtonSelected].Hide();
		sprites[(int)HudSpriteIndex.JumpButtonSelected].Hide();
		
		UpdateButtonAvailability();
	}
	
	void CreateSprites() {
		// Walks from the last index down to 0, creating each sprite with the shared SpriteManager.
		for(int i = sprites.Length-1; i >= 0; --i) {
			sprites[i].Create(spriteMan);
		}
	}
	
	// Update is called once per frame
	void Update () {

		// Update gear/key display
		if( gearSpiral ) {
			// Ratio of remaining to maximum life. It feeds the shader's _ColorBalance and the
			// warning threshold below.
			float percent = inventory.RemainingLife / inventory.MaxLife;
			
			gearSpiral.renderer.material.SetFloat("_ColorBalance", percent);
	
			Quaternion rot = gearSpiral.localRotation;
			// Rotates about Z by speed times frame time in degrees, so the spin is frame-rate
			// independent. For example, speed 90 on a 0.02 s frame turns the spiral 1.8 degrees.
			rot *= Quaternion.AngleAxis(gearSpiralRotationSpeed * Time.deltaTime, Vector3.forward);
			gearSpiral.localRotation = rot;
	
			// The sine is positive for the first blink-speed seconds of each cycle of twice that
			// length. With 0.5, the mark shows from 0 to 0.5 s, hides from 0.5 to 1.0 s, and
			// repeats.
			if(percent < showExclamationPointCutoff &&
			   Mathf.Sin(Time.time * Mathf.PI / exclamationPointBlinkSpeed) > 0) {
				sprites[(int)HudSpriteIndex.ExclamationPoint].Show();
			} else {
				sprites[(int)HudSpriteIndex.ExclamationPoint].Hide();
			}
		}
		
		// Update "unwind" display
		if( inventory.TimeOver && windDownMesh && !timeOver) {
			// Runs once, since timeOver latches. The mesh, the button hides and the gray tint are
			// not repeated. The Pause button stays visible and gets frame 2 further down.
			windDownMesh.SetActive(true);
			timeOver = true;
			sprites[(int)HudSpriteIndex.ShieldButton].Hide();
			sprites[(int)HudSpriteIndex.SlideButton].Hide();
			sprites[(int)HudSpriteIndex.AttackButton].Hide();
			sprites[(int)HudSpriteIndex.JumpButton].Hide();
			
			sprites[(int)HudSpriteIndex.ShieldButtonSelected].Hide();
			sprites[(int)HudSpriteIndex.SlideButtonSelected].Hide();
			sprites[(int)HudSpriteIndex.AttackButtonSelected].Hide();
			sprites[(int)HudSpriteIndex.JumpButtonSelected].Hide();
			
			grayTint.SetActive(true);
		}
		
		PlatformTools platform = PlatformTools.Instance;
		
		bool isPaused = gameFlowController.Paused;
		// On-screen buttons are wanted only while unpaused and only when the platform asks for
		// them.
		bool displayButtons = !isPaused && platform.ShowOnScreenButtons();
		
		// The toggle happens only on a change, and never after time over or while a tutorial is
		// active.
		if(buttonsShowing != displayButtons &&
			!timeOver &&
			!gameFlowController.TutorialActive) {
			
			if(buttonsShowing) {
				buttonsShowing = false;
				sprites[(int)HudSpriteIndex.ShieldButton].Hide();
				sprites[(int)HudSpriteIndex.SlideButton].Hide();
				sprites[(int)HudSpriteIndex.AttackButton].Hide();
				sprites[(int)HudSpriteIndex.JumpButton].Hide();
				sprites[(int)HudSpriteIndex.PauseButton].Hide();
				
				sprites[(int)HudSpriteIndex.ShieldButtonSelected].Hide();
				sprites[(int)HudSpriteIndex.SlideButtonSelected].Hide();
				sprites[(int)HudSpriteIndex.AttackButtonSelected].Hide();
				sprites[(int)HudSpriteIndex.JumpButtonSelected].Hide();
			} else {
				// Re-showing brings back only the actions the inventory allows, plus the Pause
				// button, which is always shown.
				buttonsShowing = true;
				if( inventory.ShieldAllowed )
					sprites[(int)HudSpriteIndex.ShieldButton].Show();
				if( inventory.SlideAllowed )
					sprites[(int)HudSpriteIndex.SlideButton].Show();
				if( inventory.AttackAllowed )
					sprites[(int)HudSpriteIndex.AttackButton].Show();
				if( inventory.JumpAllowed )
					sprites[(int)HudSpriteIndex.JumpButton].Show();
				sprites[(int)HudSpriteIndex.PauseButton].Show();
			}
		}
		
		// Update button presses
		if(buttonsShowing) {
			InputManager input = InputManager.Instance;
			
			if(!timeOver) {
				// The overlay follows the held state every frame. GetPressed is true for both
				// Triggered and Pressed, so the overlay appears on the first frame of a press.
				if( inventory.ShieldAllowed && sprites[(int)HudSpriteIndex.ShieldButton].Visible ) {
					if( input.GetPressed(Constants.ActionToKey(Constants.ActionKeyMap.ShieldUp)) ) {
						sprites[(int)HudSpriteIndex.ShieldButtonSelected].Show();
					} else {
						sprites[(int)HudSpriteIndex.ShieldButtonSelected].Hide();
					}
				
					sprites[(int)HudSpriteIndex.ShieldButton].InternalSprite.Transform();
				}
			
				if( inventory.SlideAllowed && sprites[(int)HudSpriteIndex.SlideButton].Visible ) {
					if( input.GetPressed(Constants.ActionToKey(Constants.ActionKeyMap.Slide)) ) {
						sprites[(int)HudSpriteIndex.SlideButtonSelected].Show();
					} else {
						sprites[(int)HudSpriteIndex.SlideButtonSelected].Hide();
					}
				
					sprites[(int)HudSpriteIndex.SlideButton].InternalSprite.Transform();
				}
		
				if( inventory.AttackAllowed && sprites[(int)HudSpriteIndex.AttackButton].Visible ) {
					if( input.GetPressed(Constants.ActionToKey(Constants.ActionKeyMap.Sword)) ) {
						sprites[(int)HudSpriteIndex.AttackButtonSelected].Show();
					} else {
						sprites[(int)HudSpriteIndex.AttackButtonSelected].Hide();
					}
				
					sprites[(int)HudSpriteIndex.AttackButton].InternalSprite.Transform();
				}
		
				if( inventory.JumpAllowed && sprites[(int)HudSpriteIndex.JumpButton].Visible ) {
					if( input.GetPressed(Constants.ActionToKey(Constants.ActionKeyMap.Jump)) ) {
						sprites[(int)HudSpriteIndex.JumpButtonSelected].Show();
					} else {
						sprites[(int)HudSpriteIndex.JumpButtonSelected].Hide();
					}
		
					sprites[(int)HudSpriteIndex.JumpButton].InternalSprite.Transform();
				}
			}
				
			// 1 or 0 doubles as the PauseButton frame: 0 when up, 1 when held. Frame 2 is forced
			// instead once the knight dies or time is over.
			int pausePressed = input.GetPressed(Constants.ActionToKey(Constants.ActionKeyMap.Pause)) ? 1 : 0;
			if(motion.Style == KnightMotion.MovementStyle.Death ||
			   inventory.TimeOver) {
				sprites[(int)HudSpriteIndex.PauseButton].SetFrame(2, spriteMan);
			} else if(sprites[(int)HudSpriteIndex.PauseButton].CurrentFrame != pausePressed) {
				sprites[(int)HudSpriteIndex.PauseButton].SetFrame(pausePressed, spriteMan);
			}
		}
		
		// Update pause state
		if(isPaused != sprites[(int)HudSpriteIndex.PauseIcon].Visible) {
			// Runs only on a transition, because PauseIcon visibility is compared with the paused
			// flag. The selection resets to PauseIcon with no glow until the first move.
			if(isPaused) {
				currentSelection = HudSpriteIndex.PauseIcon;
				
				sprites[(int)HudSpriteIndex.PauseIcon].Show();
				sprites[(int)HudSpriteIndex.LevelSelect].Show();
				sprites[(int)HudSpriteIndex.Upgrade].Show();
				sprites[(int)HudSpriteIndex.Restart].Show();
				// Sound is left out on TV platforms. UpdatePauseSelection makes the same check
				// before letting up move to it.
				if(!PlatformTools.Instance.IsTV()) {
					sprites[(int)HudSpriteIndex.Sound].Show();
				}
				
				whiteTint.SetActive(true);
			} else {
				sprites[(int)HudSpriteIndex.PauseIcon].Hide();
				sprites[(int)HudSpriteIndex.LevelSelect].Hide();
				sprites[(int)HudSpriteIndex.Upgrade].Hide();
				sprites[(int)HudSpriteIndex.Restart].Hide();
				sprites[(int)HudSpriteIndex.Sound].Hide();
				
				sprites[(int)HudSpriteIndex.LevelSelectGlow].Hide();
				sprites[(int)HudSpriteIndex.UpgradeGlow].Hide();
				sprites[(int)HudSpriteIndex.RestartGlow].Hide();
				sprites[(int)HudSpriteIndex.PauseGlow].Hide();
				sprites[(int)HudSpriteIndex.NextLevelGlow].Hide();
				sprites[(int)HudSpriteIndex.SoundGlow].Hide();

				whiteTint.SetActive(false);
			}
		}
		
		if( isPaused ) {
			bool soundOn = InventoryManager.Instance.GetSoundOn();
			// Frame 0 means sound on and 1 means off. It is refreshed every paused frame, so a
			// change from TriggerSound shows at once.
			sprites[(int)HudSpriteIndex.Sound].SetFrame(soundOn ? 0 : 1, spriteMan);			
		}

		// Navigation runs for either the pause menu or the results screen, which is marked by
		// NextLevel being visible.
		if( sprites[(int)HudSpriteIndex.PauseIcon].Visible ||
		    sprites[(int)HudSpriteIndex.NextLevel].Visible ) {
			UpdatePauseSelection();
		}
				
		// Run the transform for each face as needed
		if( sprites[(int)HudSpriteIndex.Restart].Visible) { sprites[(int)HudSpriteIndex.Restart].InternalSprite.Transform(); }
		// Each visible sprite gets its Transform call every frame.
		if( sprites[(int)HudSpriteIndex.ShieldButton].Visible) { sprites[(int)HudSpriteIndex.ShieldButton].InternalSprite.Transform(); }
		if( sprites[(int)HudSpriteIndex.SlideButton].Visible) { sprites[(int)HudSpriteIndex.SlideButton].InternalSprite.Transform(); }
		if( sprites[(int)HudSpriteIndex.JumpButton].Visible) { sprites[(int)HudSpriteIndex.JumpButton].InternalSprite.Transform(); }
		if( sprites[(int)HudSpriteIndex.AttackButton].Visible) { sprites[(int)HudSpriteIndex.AttackButton].InternalSprite.Transform(); }
		if( sprites[(int)HudSpriteIndex.PauseButton].Visible) { sprites[(int)HudSpriteIndex.PauseButton].InternalSprite.Transform(); }
		if( sprites[(int)HudSpriteIndex.PauseIcon].Visible) { sprites[(int)HudSpriteIndex.PauseIcon].InternalSprite.Transform(); }
		if( sprites[(int)HudSpriteIndex.LevelSelect].Visible) { sprites[(int)HudSpriteIndex.LevelSelect].InternalSprite.Transform(); }
		if( sprites[(int)HudSpriteIndex.Upgrade].Visible) { sprites[(int)HudSpriteIndex.Upgrade].InternalSprite.Transform(); }
		if( sprites[(int)HudSpriteIndex.NextLevel].Visible) { sprites[(int)HudSpriteIndex.NextLevel].InternalSprite.Transform(); }
		if( sprites[(int)HudSpriteIndex.Sound].Visible) { sprites[(int)HudSpriteIndex.Sound].InternalSprite.Transform(); }
	}
	
	/// <summary>
	/// Sets each action button from the inventory permissions regardless of pause, then marks the
	/// buttons showing. If they should not be shown, the next Update sees the mismatch and hides
	/// them again.
	/// </summary>
	public void UpdateButtonAvailability() {
		if( inventory.ShieldAllowed )
			sprites[(int)HudSpriteIndex.ShieldButton].Show();
		else
			sprites[(int)HudSpriteIndex.ShieldButton].Hide();
		if( inventory.SlideAllowed )
			sprites[(int)HudSpriteIndex.SlideButton].Show();
		else
			sprites[(int)HudSpriteIndex.SlideButton].Hide();
		if( inventory.AttackAllowed )
			sprites[(int)HudSpriteIndex.AttackButton].Show();
		else
			sprites[(int)HudSpriteIndex.AttackButton].Hide();
		if( inventory.JumpAllowed )
			sprites[(int)HudSpriteIndex.JumpButton].Show();
		else
			sprites[(int)HudSpriteIndex.JumpButton].Hide();
		
		buttonsShowing = true;
	}
	
	public Vector3 GetSpritePosition(HudSpriteIndex sprite) {
		return sprites[(int)sprite].position.transform.position;
	}
	
	/// <summary>
	/// An unassigned tint object leaves nothing changed.
	/// </summary>
	public void ToggleFlash(HUD.Flash which, bool onOff) {
		GameObject tintObject = null;
		switch(which) {
		case Flash.White:
			tintObject = whiteTint;
			break;
		case Flash.Gray:
			tintObject = grayTint;
			break;
		}
		
		if(tintObject) {
			if(onOff) {
				tintObject.SetActive(true);
			} else {
				tintObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Starts the selection on NextLevel without a glow. Making NextLevel visible is what lets
	/// Update start calling UpdatePauseSelection.
	/// </summary>
	public void ShowLevelResultsButtons() {
		currentSelection = HudSpriteIndex.NextLevel;
		sprites[(int)HudSpriteIndex.LevelSelect].Show();
		sprites[(int)HudSpriteIndex.NextLevel].Show();
		sprites[(int)HudSpriteIndex.Restart].Show();
		
		sprites[(int)HudSpriteIndex.ShieldButton].Hide();
		sprites[(int)HudSpriteIndex.SlideButton].Hide();
		sprites[(int)HudSpriteIndex.AttackButton].Hide();
		sprites[(int)HudSpriteIndex.JumpButton].Hide();
		sprites[(int)HudSpriteIndex.PauseButton].Hide();
		
		sprites[(int)HudSpriteIndex.ShieldButtonSelected].Hide();
		sprites[(int)HudSpriteIndex.SlideButtonSelected].Hide();
		sprites[(int)HudSpriteIndex.AttackButtonSelected].Hide();
		sprites[(int)HudSpriteIndex.JumpButtonSelected].Hide();		
	}
	
	void UpdatePauseSelection() {
		// Uses GetTriggered, so one press moves the selection one step rather than every frame it
		// is held.
		bool left  = InputManager.Instance.GetTriggered(InputManager.KeyType.Left);
		bool right = InputManager.Instance.GetTriggered(InputManager.KeyType.Right);
		bool up    = InputManager.Instance.GetTriggered(InputManager.KeyType.Up);
		bool down  = InputManager.Instance.GetTriggered(InputManager.KeyType.Down);
		
		// Holds the candidate new selection. It starts equal to the current one, so a frame with
		// no input changes nothing.
		HudSpriteIndex prevSelection = currentSelection;
		
		bool showSound = !PlatformTools.Instance.IsTV();
		
		// Navigation: Sound is reached by up from PauseIcon, and down from PauseIcon goes to
		// Restart. The row runs LevelSelect, Restart, then NextLevel or Upgrade. For example,
		// right from Restart gives NextLevel on the results screen and Upgrade in the pause menu.
		switch(currentSelection) {
		case HudSpriteIndex.NextLevel:
			if(left) {
				prevSelection = HudSpriteIndex.Restart;
			} else if(up && sprites[(int)HudSpriteIndex.PauseIcon].Visible) {
				prevSelection = HudSpriteIndex.PauseIcon;
			}
			break;
		case HudSpriteIndex.Upgrade:
			if(left) {
				prevSelection = HudSpriteIndex.Restart;
			} else if(up && sprites[(int)HudSpriteIndex.PauseIcon].Visible) {
				prevSelection = HudSpriteIndex.PauseIcon;
			}
			break;			
		case HudSpriteIndex.Restart:
			if(left) {
				prevSelection = HudSpriteIndex.LevelSelect;
			} else if(right) {
				if(sprites[(int)HudSpriteIndex.NextLevel].Visible) {
					prevSelection = HudSpriteIndex.NextLevel;
				} else {
					prevSelection = HudSpriteIndex.Upgrade;
				}
			} else if(up && sprites[(int)HudSpriteIndex.PauseIcon].Visible) {
				prevSelection = HudSpriteIndex.PauseIcon;
			}
			break;
		case HudSpriteIndex.LevelSelect:
			if(right) {
				prevSelection = HudSpriteIndex.Restart;
			} else if(up && sprites[(int)HudSpriteIndex.PauseIcon].Visible) {
				prevSelection = HudSpriteIndex.PauseIcon;
			}
			break;
		case HudSpriteIndex.PauseIcon:
			if(left) {
				prevSelection = HudSpriteIndex.LevelSelect;
			} else if(right) {
				prevSelection = sprites[(int)HudSpriteIndex.NextLevel].Visible ? HudSpriteIndex.NextLevel : HudSpriteIndex.Upgrade;
			} else if(down) {
				prevSelection = HudSpriteIndex.Restart;
			} else if(up && showSound) {
				prevSelection = HudSpriteIndex.Sound;
			}
			break;
		case HudSpriteIndex.Sound:
			if(down) {
				prevSelection = HudSpriteIndex.PauseIcon;
			}
			break;
		}
		
		// Adjust the selection
		if(prevSelection != currentSelection) {
			// On a change, every glow is hidden and then only the one for the new selection is
			// shown.
			sprites[(int)HudSpriteIndex.LevelSelectGlow].Hide();
			sprites[(int)HudSpriteIndex.NextLevelGlow].Hide();
			sprites[(int)HudSpriteIndex.UpgradeGlow].Hide();
			sprites[(int)HudSpriteIndex.PauseGlow].Hide();
			sprites[(int)HudSpriteIndex.RestartGlow].Hide();
			sprites[(int)HudSpriteIndex.SoundGlow].Hide();
			
			switch(prevSelection) {
			case HudSpriteIndex.NextLevel:
				sprites[(int)HudSpriteIndex.NextLevelGlow].Show();
				break;
			case HudSpriteIndex.Upgrade:
				sprites[(int)HudSpriteIndex.UpgradeGlow].Show();
				break;
			case HudSpriteIndex.LevelSelect:
				sprites[(int)HudSpriteIndex.LevelSelectGlow].Show();
				break;
			case HudSpriteIndex.PauseIcon:
				sprites[(int)HudSpriteIndex.PauseGlow].Show();
				break;
			case HudSpriteIndex.Restart:
				sprites[(int)HudSpriteIndex.RestartGlow].Show();
				break;
			case HudSpriteIndex.Sound:
				sprites[(int)HudSpriteIndex.SoundGlow].Show();
				break;
			}
			
			currentSelection = prevSelection;
		}
		
		// Trigger the selection
		if(InputManager.Instance.GetTriggered(Constants.ActionToKey(Constants.ActionKeyMap.Jump))) {
			// Jump confirms whatever is selected after this frame's move. Since the value starts
			// at the enum's first member, an unset selection acts as Restart.
			switch(currentSelection) {
			case HudSpriteIndex.NextLevel:
				gameFlowController.TriggerNextLevel();
				break;
			case HudSpriteIndex.Upgrade:
				gameFlowController.TriggerGoToStore();
				break;
			case HudSpriteIndex.LevelSelect:
				gameFlowController.TriggerGoToLevelSelect();
				break;
			case HudSpriteIndex.PauseIcon:
				gameFlowController.TriggerPause(false);
				break;
			case HudSpriteIndex.Restart:
				gameFlowController.TriggerRestart();
				break;
			case HudSpriteIndex.Sound:
				gameFlowController.TriggerSound();
				break;
			}
			// Runs after every confirm, whichever entry was chosen.
			PlatformTools.Instance.HideResults();
		}
	}
}
