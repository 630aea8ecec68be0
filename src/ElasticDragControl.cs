using UnityEngine;

/// <summary>
/// A row of panes that the target (usually the camera) moves along on x. A swipe drags the target,
/// stretching elastically past the first and last pane, and on release it glides to the nearest pane,
/// or to the next one in the swipe's direction for a swipe longer than swipeThreshold. Left and Right
/// glide one pane. A full-screen swipe moves one pane spacing.
/// </summary>
public class ElasticDragControl : MonoBehaviour {
	
	public Transform[] panes;
	public Transform target;
	/// <summary>
	/// A glide lasts 1 / snapSpeed seconds.
	/// </summary>
	public float snapSpeed = 4f;
	/// <summary>
	/// Fraction of the drag applied past the first or last pane.
	/// </summary>
	public float elasticity = 0.3f;
	/// <summary>
	/// Screen pixels a touch must move before it counts as a drag, and a swipe as a pane change.
	/// </summary>
	public float dragThreshold = 10f;
	public float swipeThreshold = 60f;
	
	private int currentPane;
	private float targetOffset;
	
	private bool touching;
	private bool dragging;
	private float touchStartX;
	private float dragStartTargetX;
	
	private bool gliding;
	private float glideStartTime;
	private float glideStartX;
	
	public bool Dragging {
		get {
			return dragging || gliding;
		}
	}
	
	public void SetCurrentPane(int index) {
		currentPane = index;
	}
	
	public int GetCurrentPane() {
		return currentPane;
	}
	
	public Transform GetCurrentPanePosition() {
		return panes[currentPane];
	}
	
	/// <summary>
	/// Stops any drag or glide and keeps the target's present offset from the current pane.
	/// </summary>
	public void Reset() {
		touching = false;
		dragging = false;
		gliding = false;
		targetOffset = target.position.x - panes[currentPane].position.x;
	}
	
	/// <summary>
	/// Jumps the target to the pane.
	/// </summary>
	public void ShowPane(int index) {
		currentPane = index;
		gliding = false;
		SetTargetX(PaneX(index));
	}
	
	/// <summary>
	/// Glides the target to the pane.
	/// </summary>
	public void SnapToPane(int index) {
		currentPane = index;
		gliding = true;
		glideStartTime = Time.time;
		glideStartX = target.position.x;
	}
	
	/// <summary>
	/// Turned off, the glide stops and the current pane is the one under the target.
	/// </summary>
	void OnDisable () {
		gliding = false;
		currentPane = NearestPane(target.position.x);
	}
	
	void Update () {
		InputManager input = InputManager.Instance;
		
		if (input.GetTouchTriggered(0)) {
			touching = true;
			dragging = false;
			touchStartX = input.GetTouchPoint(0).x;
			dragStartTargetX = target.position.x;
		}
		else if (touching && input.GetTouchPressed(0)) {
			float moved = input.GetTouchPoint(0).x - touchStartX;
			if (!dragging && Mathf.Abs(moved) > dragThreshold) {
				dragging = true;
				gliding = false;
			}
			if (dragging) {
				// The content follows the finger, so the target moves against it.
				float x = dragStartTargetX - moved * PaneSpacing() / Screen.width;
				float first = PaneX(0);
				float last = PaneX(panes.Length - 1);
				if (x < first) {
					x = first - (first - x) * elasticity;
				}
				else if (x > last) {
					x = last + (x - last) * elasticity;
				}
				SetTargetX(x);
			}
		}
		else if (touching) {
			touching = false;
			if (dragging) {
				dragging = false;
				float moved = input.GetTouchPoint(0).x - touchStartX;
				int pane = NearestPane(target.position.x);
				if (pane == currentPane && Mathf.Abs(moved) > swipeThreshold) {
					pane -= (int)Mathf.Sign(moved);
				}
				SnapToPane(Mathf.Clamp(pane, 0, panes.Length - 1));
			}
		}
		else if (input.GetTriggered(InputManager.KeyType.Left) && currentPane > 0) {
			SnapToPane(currentPane - 1);
		}
		else if (input.GetTriggered(InputManager.KeyType.Right) && currentPane < panes.Length - 1) {
			SnapToPane(currentPane + 1);
		}
		
		if (gliding) {
			// Hermite overshoots and turns back past 1, so the step stops there.
			float step = Mathf.Min((Time.time - glideStartTime) * snapSpeed, 1f);
			SetTargetX(Mathfx.Hermite(glideStartX, PaneX(currentPane), step));
			if (step >= 1f) {
				gliding = false;
			}
		}
	}
	
	private float PaneX(int index) {
		return panes[index].position.x + targetOffset;
	}
	
	private float PaneSpacing() {
		if (panes.Length < 2) {
			return 0f;
		}
		return Mathf.Abs(panes[panes.Length - 1].position.x - panes[0].position.x) / (panes.Length - 1);
	}
	
	private int NearestPane(float x) {
		int nearest = 0;
		for (int i = 1; i < panes.Length; i++) {
			if (Mathf.Abs(PaneX(i) - x) < Mathf.Abs(PaneX(nearest) - x)) {
				nearest = i;
			}
		}
		return nearest;
	}
	
	private void SetTargetX(float x) {
		Vector3 position = target.position;
		position.x = x;
		target.position = position;
	}
}
