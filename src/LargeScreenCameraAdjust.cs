/*
 * Exposes a field-of-view value in the inspector; its Awake method runs no code.
 */
using UnityEngine;

public class LargeScreenCameraAdjust : MonoBehaviour {

	public float iPadFieldOfView;

	void Awake() {
	}
}
