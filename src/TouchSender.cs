using UnityEngine;

/// <summary>
/// Turns a tap into a touch on the object under it: a ray from the main camera through the new touch
/// point, and Touch(true) sent to the collider it hits first (level tiles, achievement buttons).
/// </summary>
public class TouchSender : MonoBehaviour {
	
	void Update () {
		InputManager input = InputManager.Instance;
		if (input.GetTouchTriggered(0)) {
			Ray ray = Camera.main.ScreenPointToRay(input.GetTouchPoint(0));
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit)) {
				hit.collider.SendMessage("Touch", true, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
