using UnityEngine;

/// <summary>
/// An on-screen button. Its screen rectangle (centred on the object, sized by its scale; the GUI
/// camera makes one world unit one pixel) is registered with the InputManager, which hands it the
/// touches inside it; a touch becomes a key event for its key.
/// </summary>
public class GUIButton : MonoBehaviour {

	public InputManager.KeyType key;

	/// <summary>
	/// The HUD sprite drawing the button. While it is hidden the button takes no touches.
	/// </summary>
	public HUD hud;
	public HUD.HudSpriteIndex sprite;

	private bool held;
	private bool heardFromInput;

	/// <summary>
	/// Enabled while the component is and its sprite is shown.
	/// </summary>
	public bool Enabled {
		get { return enabled && (hud == null || hud.sprites[(int)sprite].Visible); }
	}

	void Start () {
		Register();
	}

	/// <summary>
	/// A registered button hears Press or Release from every InputManager.TouchComplete. When it
	/// heard nothing since the last frame, a reset cleared the registrations, so it registers again.
	/// </summary>
	void Update () {
		if (!heardFromInput) {
			Register();
		}
		heardFromInput = false;
	}

	void Register () {
		Vector3 center = transform.position;
		Vector3 size = transform.lossyScale;
		InputManager input = InputManager.Instance;
		input.UnregisterUIButton(this);
		input.RegisterUIButton(this, new Rect(center.x - size.x / 2.0f, center.y - size.y / 2.0f, size.x, size.y));
		heardFromInput = true;
	}

	/// <summary>
	/// A touch inside the button: Triggered on its first frame, Pressed while it stays.
	/// </summary>
	public void Press(InputManager.KeyEventType type) {
		heardFromInput = true;
		held = true;
		InputManager.Instance.KeyEvent(key, type);
	}

	/// <summary>
	/// No touch inside the button this frame: a held key is let go, whether or not other touches
	/// remain on the screen.
	/// </summary>
	public void Release(bool noTouchesActive) {
		heardFromInput = true;
		if (held) {
			held = false;
			InputManager.Instance.KeyEvent(key, InputManager.KeyEventType.ReleaseTriggered);
		}
	}
}
