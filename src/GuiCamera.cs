/*
 * Makes one world unit equal one screen pixel, with the screen's bottom-left corner at the world
 * origin.
 */
using UnityEngine;

public class GuiCamera : MonoBehaviour {
	
	void Start()
	{
		Camera cam = GetComponent<Camera>();
		cam.orthographicSize = Screen.height / 2.0f;
		cam.transform.position = new Vector3( 
			Screen.width / 2.0f,
			Screen.height / 2.0f,
			transform.position.z );
	}
}
