using UnityEngine;

/// <summary>
/// The keyboard and controller cursor over the open book's level-number tiles, the pieces LevelBook
/// marks with LevelSelectButtonMarker. The arrows move it to the nearest tile in that direction on the
/// page (within 45 degrees; it stays put at an edge) and Jump touches the tile under it. The tiles are looked up every
/// frame, because LevelBook builds them after the book opens and rebuilds them on inventory changes.
/// </summary>
public class LevelSelectFingerSelection : MonoBehaviour {
	
	public Vector3 offset;
	
	private GameObject book;
	private int selectedLevel;
	
	/// <summary>
	/// Shows the finger over the first level of the book.
	/// </summary>
	public void SelectBook(int world, GameObject book) {
		this.book = book;
		selectedLevel = 0;
		gameObject.SetActive(true);
	}
	
	public void Hide() {
		gameObject.SetActive(false);
	}
	
	void Update () {
		LevelSelectButtonMarker[] markers = book.GetComponentsInChildren<LevelSelectButtonMarker>();
		LevelSelectButton selected = null;
		for (int i = 0; i < markers.Length; i++) {
			LevelSelectButton button = markers[i].GetComponent<LevelSelectButton>();
			if (button.index == selectedLevel) {
				selected = button;
			}
		}
		if (selected == null) {
			return;
		}
		
		InputManager input = InputManager.Instance;
		if (input.GetTriggered(Constants.ActionToKey(Constants.ActionKeyMap.Jump))) {
			selected.Touch(true);
		}
		else if (input.GetTriggered(InputManager.KeyType.Left)) {
			selected = Neighbour(markers, selected, Vector3.left);
		}
		else if (input.GetTriggered(InputManager.KeyType.Right)) {
			selected = Neighbour(markers, selected, Vector3.right);
		}
		else if (input.GetTriggered(InputManager.KeyType.Up)) {
			selected = Neighbour(markers, selected, Vector3.up);
		}
		else if (input.GetTriggered(InputManager.KeyType.Down)) {
			selected = Neighbour(markers, selected, Vector3.down);
		}
		
		selectedLevel = selected.index;
		transform.position = selected.transform.position + offset;
	}
	
	/// <summary>
	/// The nearest tile within 45 degrees of the direction, preferring the one least off the line;
	/// the same tile when none is there.
	/// </summary>
	private LevelSelectButton Neighbour(LevelSelectButtonMarker[] markers, LevelSelectButton from, Vector3 direction) {
		LevelSelectButton best = from;
		float bestScore = float.MaxValue;
		for (int i = 0; i < markers.Length; i++) {
			Vector3 delta = markers[i].transform.position - from.transform.position;
			delta.z = 0f;
			float along = Vector3.Dot(delta, direction);
			float across = (delta - direction * along).magnitude;
			if (along > 0.01f && across <= along) {
				float score = along + 2f * across;
				if (score < bestScore) {
					bestScore = score;
					best = markers[i].GetComponent<LevelSelectButton>();
				}
			}
		}
		return best;
	}
}
