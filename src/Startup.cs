using UnityEngine;

/// <summary>
/// The program's start, on an object in the Startup scene that is kept across loads. Start loads the
/// saved inventory and opens the title; every frame it feeds InputManager from the keyboard, the
/// mouse and the touches.
/// </summary>
public class Startup : MonoBehaviour {
	
	/// <summary>
	/// Keys and the input key each one gives. Several keys may give the same input key.
	/// </summary>
	private static readonly KeyCode[] keys = new KeyCode[] {
		KeyCode.Space, KeyCode.JoystickButton0, KeyCode.X,
		KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.UpArrow, KeyCode.DownArrow,
		KeyCode.Escape, KeyCode.P,
		KeyCode.Alpha1, KeyCode.Alpha2, KeyCode.Alpha3, KeyCode.Alpha4, KeyCode.Alpha5
	};
	private static readonly InputManager.KeyType[] keyTypes = new InputManager.KeyType[] {
		InputManager.KeyType.Button1, InputManager.KeyType.Button1, InputManager.KeyType.Button2,
		InputManager.KeyType.Left, InputManager.KeyType.Right, InputManager.KeyType.Up, InputManager.KeyType.Down,
		InputManager.KeyType.Back, InputManager.KeyType.Pause,
		InputManager.KeyType.Menu1, InputManager.KeyType.Menu2, InputManager.KeyType.Menu3, InputManager.KeyType.Menu4, InputManager.KeyType.Menu5
	};
	
	/// <summary>
	/// The HUD's image materials, shared by every level's HUD. Start hands them to the platform.
	/// </summary>
	public Material[] hudMaterials;
	
	void Awake () {
		DontDestroyOnLoad(gameObject);
	}
	
	/// <summary>
	/// No saved inventory (null or empty) starts a new game; otherwise the saved one continues.
	/// </summary>
	void Start () {
		GameProgression progression = GameProgression.Instance;
		string inventory = PlatformTools.Instance.GetInventory();
		if (string.IsNullOrEmpty(inventory)) {
			progression.NewGame();
		}
		else {
			InventoryManager.Instance.LoadInventory(inventory);
			progression.ContinueGame();
		}
		progression.ValidateEquipment();
		AchievementUnlocker.Instance.ValidateAchievements();
		PlatformTools.Instance.StartupComplete();
		PlatformTools.Instance.SetupHUD(hudMaterials);
		progression.GoToTitle();
	}
	
	/// <summary>
	/// Key down gives Triggered, held Pressed, up ReleaseTriggered. Touches, or else mouse button 0,
	/// become touch points. The platform hears whether a key or a touch came last.
	/// </summary>
	void Update () {
		InputManager input = InputManager.Instance;
		bool keyInput = false;
		for (int type = 0; type < InputManager.KeyTypeCount; ++type) {
			bool down = false;
			bool held = false;
			bool up = false;
			for (int i = 0; i < keys.Length; ++i) {
				if ((int)keyTypes[i] == type) {
					down |= Input.GetKeyDown(keys[i]);
					held |= Input.GetKey(keys[i]);
					up |= Input.GetKeyUp(keys[i]);
				}
			}
			if (down) {
				input.KeyEvent((InputManager.KeyType)type, InputManager.KeyEventType.Triggered);
			}
			else if (held) {
				input.KeyEvent((InputManager.KeyType)type, InputManager.KeyEventType.Pressed);
			}
			else if (up) {
				input.KeyEvent((InputManager.KeyType)type, InputManager.KeyEventType.ReleaseTriggered);
			}
			keyInput |= down || held || up;
		}
		if (keyInput) {
			PlatformTools.Instance.SetLastInputType(true);
		}
		if (Input.touchCount > 0 || Input.GetMouseButton(0) || Input.GetMouseButtonUp(0)) {
			PlatformTools.Instance.SetLastInputType(false);
		}
		
		if (Input.touchCount > 0) {
			for (int i = 0; i < Input.touchCount; ++i) {
				Touch touch = Input.GetTouch(i);
				input.RecordTouch(touch.position, TouchEventType(touch.phase));
			}
		}
		else if (Input.GetMouseButtonDown(0)) {
			input.RecordTouch(Input.mousePosition, InputManager.KeyEventType.Triggered);
		}
		else if (Input.GetMouseButton(0)) {
			input.RecordTouch(Input.mousePosition, InputManager.KeyEventType.Pressed);
		}
		else if (Input.GetMouseButtonUp(0)) {
			input.RecordTouch(Input.mousePosition, InputManager.KeyEventType.ReleaseTriggered);
		}
	}
	
	/// <summary>
	/// UI buttons take this frame's touches after every Update; then the key states roll over.
	/// </summary>
	void LateUpdate () {
		InputManager.Instance.TouchComplete();
		InputManager.Instance.NextFrame();
	}
	
	private static InputManager.KeyEventType TouchEventType(TouchPhase phase) {
		switch (phase) {
		case TouchPhase.Began:
			return InputManager.KeyEventType.Triggered;
		case TouchPhase.Ended:
		case TouchPhase.Canceled:
			return InputManager.KeyEventType.ReleaseTriggered;
		default:
			return InputManager.KeyEventType.Pressed;
		}
	}
}
