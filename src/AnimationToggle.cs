/*
 * Plays or stops the attached animation, either flipping its current state or following a given
 * flag.
 */
using UnityEngine;

public class AnimationToggle : MonoBehaviour {

	void ToggleOnOff()
	{
		if (!this.animation.isPlaying)
			this.animation.Play();
		else
			this.animation.Stop();
	}
	void SetOnOff(bool onOff)
	{
		if (onOff)
			this.animation.Play();
		else
			this.animation.Stop();
	}
}
