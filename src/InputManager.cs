using UnityEngine;

/// <summary>
/// Generic input manager to centralize input handling.
/// </summary>
public class InputManager {
	
	public enum KeyType {
		Button1,
		Button2,
		Left,
		Right,
		Up,
		Down,
		Pause,
		Back,
		Menu1,
		Menu2,
		Menu3,
		Menu4,
		Menu5,
		Link1,
		Link2,
		Link3,
		Link4,
		Link5
	};
	
	public enum KeyEventType {
		Triggered,
		Pressed,
		Released,
		ReleaseTriggered,
		None
	};
	
	/// <summary>
	/// Derived from the enum, so adding a KeyType grows keyStatus automatically.
	/// </summary>
	public static readonly int KeyTypeCount = System.Enum.GetValues(typeof(InputManager.KeyType)).Length;
	
	// lazy singleton
	private static volatile InputManager _instance;
	private static object _lock = new object();
	
	private KeyEventType[] keyStatus = new KeyEventType[KeyTypeCount];
	
	// support for the UI elements
	private const int maxUIButtons = 20; // this is really just for everything except the start/pause menu
	private int uiButtonCount = 0;
	
	private class UIButton {
		public UIButton(GUIButton obj, Rect rect) {
			button = obj;
			hitRect = rect;
		}
		
		public Rect hitRect;
		public GUIButton button;
	}
	
	private UIButton[] uiButtons = new UIButton[maxUIButtons];
	
	// Touch records
	private const int maxTouchPoints = 10;
	private int touchPointCount = 0;
	
	// last frame's touch point count
	private int lastTouchPointCount = 0;
	
	private class TouchRecord {
		public Vector3 position;
		public KeyEventType type;
		
		public TouchRecord() {
			type = KeyEventType.Released;
		}
	}
	
	private TouchRecord[] touchPoints = new TouchRecord[maxTouchPoints];
	
	/// <summary>
	/// Whether a reset is scheduled for the next TouchComplete.
	/// </summary>
	private bool timeToReset = false;
	
	InputManager() {
		for(int i = 0; i < maxTouchPoints; ++i) {
			touchPoints[i] = new TouchRecord();
		}
		
		Reset();
	}
	
	/// <summary>
	/// Double-checked lock; the volatile field keeps a partly built instance from being seen.
	/// </summary>
	public static InputManager Instance {
		get {
			if(_instance == null) {
				lock(_lock) {
					if(_instance == null) {
						_instance = new InputManager();
					}
				}
			}
			return _instance;
		}
	}

	/// <summary>
	/// Get the status of a key.
	/// </summary>
	public KeyEventType GetKeyStatus(KeyType action) {
		return keyStatus[(int)action];
	}
	
	/// <summary>
	/// Determine if an action was just triggered.
	/// </summary>
	public bool GetTriggered(KeyType action) {
		return keyStatus[(int)action] == KeyEventType.Triggered;
	}
	
	public bool GetPressed(KeyType action) {
		return keyStatus[(int)action] == KeyEventType.Pressed     ||
			   keyStatus[(int)action] == KeyEventType.Triggered;
	}
	
	/// <summary>
	/// Downgrades Triggered to Pressed, so later readers in the same frame see the key as held but
	/// not newly pressed.
	/// </summary>
	public void EatTriggered(KeyType action) {
		if( GetTriggered(action) ) {
			KeyEvent(action, KeyEventType.Pressed);
		}
	}
	
	public bool GetReleaseTriggered(KeyType action) {
		return keyStatus[(int)action] == KeyEventType.ReleaseTriggered;
	}
	
	public bool AnyKeyPressed() {
		bool anyPressed = false;
		for(int i = 0; i < keyStatus.Length; ++i) {
			if(keyStatus[i] == KeyEventType.Pressed ||
			   keyStatus[i] == KeyEventType.Triggered) {
				
				anyPressed = true;
				break;
			}
		}
		return anyPressed;
	}
	
	/// <summary>
	/// Register a touch point for this frame.
	/// </summary>
	public void RecordTouch(Vector2 position, KeyEventType type) {
		// Touches beyond maxTouchPoints in one frame are dropped.
		if(touchPointCount < maxTouchPoints) {
			touchPoints[touchPointCount].position = position;
			touchPoints[touchPointCount].type = type;
			touchPointCount++;
		}
	}
	
	/// <summary>
	/// Register a UI button as one that will accept touches.
	/// </summary>
	public void RegisterUIButton(GUIButton button, Rect hitRect) {
		// Registrations beyond maxUIButtons are dropped.
		if(uiButtonCount < maxUIButtons) {
			uiButtons[uiButtonCount] = new UIButton(button, hitRect);
			uiButtonCount++;
		}
	}
	
	/// <summary>
	/// Unregister a UI button.
	/// </summary>
	public void UnregisterUIButton(GUIButton button) {
		// Swap-remove with the last entry: order is not kept, and only the first match is removed.
		for(int i = 0; i < uiButtonCount; ++i) {
			if(uiButtons[i].button == button) {
				uiButtons[i] = uiButtons[uiButtonCount-1];
				uiButtons[uiButtonCount-1] = null;
				uiButtonCount--;
				break;
			}
		}
	}
	
	/// <summary>
	/// Get the number of touch points last frame.
	/// </summary>
	public int GetTouchPointCount() {
		// The live count is zeroed in TouchComplete, so this reports the previous frame's count.
		// Records keep that frame's data until RecordTouch overwrites them.
		return lastTouchPointCount;
	}
	
	/// <summary>
	/// Get the position of a touch on-screen.
	/// </summary>
	public Vector2 GetTouchPoint(int pointerIndex) {
		// pointerIndex must be below maxTouchPoints.
		return touchPoints[pointerIndex].position;
	}
	
	/// <summary>
	/// Returns whether the touch point is pressed.
	/// </summary>
	public bool GetTouchPressed(int pointerIndex) {
		return touchPoints[pointerIndex].type == KeyEventType.Pressed;
	}
	
	/// <summary>
	/// Returns whether the touch point is triggered.
	/// </summary>
	public bool GetTouchTriggered(int pointerIndex) {
		return touchPoints[pointerIndex].type == KeyEventType.Triggered;
	}
	
	public void EatTouchTriggered(int pointerIndex) {
		if( GetTouchTriggered(pointerIndex) ) {
			touchPoints[pointerIndex].type = KeyEventType.Pressed;
		}
	}
	
	/// <summary>
	/// Deliberately called later in the frame to handle UI input.
	/// </summary>
	public bool TouchComplete() {
		// When a reset is pending, this frame's touches are dropped and the buttons cleared. No
		// button receives Press or Release, and the result is false.
		bool consumedTouches = false;
		
		if(timeToReset) {
			Reset();
			timeToReset = false;
		} else {
			// for each UI item, figure out if we touched it
			for(int i = 0; i < uiButtonCount; i++) {
				if(uiButtons[i] != null && uiButtons[i].button != null) {
					bool touchSent = false;
					int contacts = 0;
					// for each touch, see where we launch it
					for(int j = 0; j < touchPointCount; j++) {
						TouchRecord touch = touchPoints[j];
						
						bool active = touch.type == InputManager.KeyEventType.Pressed ||
							          touch.type == InputManager.KeyEventType.Triggered;
						if(active) {
							++contacts;
						}
						
						if(active &&
						   uiButtons[i].button.Enabled &&
						   uiButtons[i].hitRect.Contains(touch.position)) {
							
							consumedTouches = true;
							
							uiButtons[i].button.Press(touch.type);				
							touchSent = true;
						}
					}
					
					if(!touchSent) {
						// The argument is true only when no touch anywhere is active this frame.
						uiButtons[i].button.Release(contacts == 0);
					}
				}
			}
			
			lastTouchPointCount = touchPointCount;
			touchPointCount = 0;
		}
		
		return consumedTouches;
	}
	
	/// <summary>
	/// Passes in a key event if one occurred.
	/// </summary>
	public void KeyEvent(KeyType key, KeyEventType type) {
		// None is ignored, so only Reset ever clears a key back to None.
		if(type != KeyEventType.None) {
			keyStatus[(int)key] = type;
		}
	}
	
	/// <summary>
	/// Schedule a reset to happen at the beginning of the next Update.
	/// </summary>
	public void ScheduleReset() {
		// A reset is scheduled only while buttons are registered.
		if(uiButtonCount > 0) {
			timeToReset = true;
		}
	}
	
	/// <summary>
	/// Configures the pool for the next frame.
	/// </summary>
	public void NextFrame() {
		// Only ReleaseTriggered decays, lasting one frame. Triggered stays until a new KeyEvent,
		// EatTriggered or Reset replaces it.
		for(int i = 0; i < KeyTypeCount; ++i) {
			if(keyStatus[i] == KeyEventType.ReleaseTriggered) {
				keyStatus[i] = KeyEventType.Released;
			}
		}
	}
	
	/// <summary>
	/// Resets our state and clears any registered UI buttons.
	/// </summary>
	public void Reset() {
		for(int i = 0; i < uiButtonCount; ++i) {
			uiButtons[i] = null;
		}
		uiButtonCount = 0;
		
		for(int i = 0; i < KeyTypeCount; ++i) {
			keyStatus[i] = KeyEventType.None;
		}
		
		touchPointCount = 0;
		lastTouchPointCount = 0;
	}
}
