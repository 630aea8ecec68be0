using UnityEngine;

/// <summary>
/// Keeps the camera at a fixed offset from its target. Setting the target to null (a
/// DisconnectCamera hit) leaves the camera where it is.
/// </summary>
public class FollowCameraScript : MonoBehaviour {
	
	public Transform target;
	public Vector3 offset = new Vector3(0f, 2f, -10f);
	
	public Transform FollowTarget {
		set { target = value; }
	}
	
	/// <summary>
	/// Runs after the target has moved in its Update.
	/// </summary>
	void LateUpdate () {
		if (target) {
			transform.position = target.position + offset;
		}
	}
}
