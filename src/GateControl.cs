/*
 * Drives a gate that is either open or closed. Closing enables the collision object and plays the
 * close animation, and opening disables it; each change also switches the particle emitters and,
 * unless immediate, plays a 3D sound through the AudioDirector. Awake applies initialState
 * immediately, jumping the animation to its end. A positive toggleTimerTime makes a non-immediate
 * change revert after that delay, and while closed the gate plays a wobble animation when the
 * player is near.
 */
using UnityEngine;
using System.Collections;

public class GateControl : MonoBehaviour {

	public enum State
	{
		Open,
		Closed
	}
	public State initialState;
	
	public Animation animator;
	public string openAnimationName = "open";
	public string closeAnimationName = "close";
	public GameObject collision;
	public string wobbleAnimationName;
	public float wobbleDistance;
	public float wobbleHeightTolerance;
	public float toggleTimerTime;
	
	public ParticleEmitter idleOpenParticles;
	public ParticleEmitter idleClosedParticles;
	public ParticleEmitter onOpenParticles;
	public ParticleEmitter onCloseParticles;

	public AudioClip openSound;
	public AudioClip closeSound;
	
	State currentState;
	/// <summary>
	/// Set just before a timer toggle so the resulting change does not schedule another one; for
	/// example, an opened gate closes after toggleTimerTime and then stays closed.
	/// </summary>
	bool calledFromTimer;
	GameObject player;
	AudioDirector audioDirector;

	// Use this for initialization
	void Awake () 
	{
		calledFromTimer = false;
		if (wobbleDistance > 0)
		{
			// The player is looked up only when wobbling is enabled; Update skips wobbling while
			// it is null.
			player = GameObject.FindWithTag("Player");
		}

		audioDirector = AudioDirector.GetDirector();
		
		if (initialState == State.Open)
		{
			SetOpen(true);
		}
		else
		{
			SetClosed(true);
		}
	}

	void SetOpen(bool immediate)
	{
		currentState = State.Open;
		if (collision)
			collision.SetActive(false);
		animator.Play(openAnimationName);
		
		if (onOpenParticles)
			onOpenParticles.emit = true;
		if (idleOpenParticles)
			idleOpenParticles.emit = true;
		if (idleClosedParticles)
			idleClosedParticles.emit = false;

		if( !immediate && audio && openSound && audioDirector )
		{
			audioDirector.PlayOneShot3D(
					openSound, 
					audio,
					true);
		}
		
		// Immediate changes jump to the last frame of the animation.
		if (immediate)
			animator[openAnimationName].normalizedTime = 1.0f;
		else if (toggleTimerTime > 0 && !calledFromTimer)
		{
			StartCoroutine(ToggleOnDelay());
		}
		calledFromTimer = false;
	}

	void SetClosed(bool immediate)
	{
		currentState = State.Closed;
		if (collision)
			collision.SetActive(true);
		animator.Play(closeAnimationName);
		
		if (onCloseParticles)
			onCloseParticles.emit = true;
		if (idleOpenParticles)
			idleOpenParticles.emit = false;
		if (idleClosedParticles)
			idleClosedParticles.emit = true;
		
		if( !immediate && audio && closeSound && audioDirector )
		{
			audioDirector.PlayOneShot3D(
					closeSound, 
					audio,
					true);
		}
		
		if (immediate)
			animator[closeAnimationName].normalizedTime = 1.0f;
		else if (toggleTimerTime > 0 && !calledFromTimer)
		{
			StartCoroutine(ToggleOnDelay());
		}
		calledFromTimer = false;
	}
	
	
	IEnumerator ToggleOnDelay()
	{
		yield return new WaitForSeconds(toggleTimerTime);
		calledFromTimer = true;
		ToggleOnOff();
	}
	
	void SetOnOff(bool on)
	{
		if (on && currentState == State.Closed)
		{
			SetOpen(false);
		}
		else if (!on && currentState == State.Open)
		{
			SetClosed(false);
		}
	}
	
	void ToggleOnOff()
	{
		// Always flips the state, so the guard in SetOnOff never blocks it.
		SetOnOff(currentState == State.Closed ? true : false);
	}
	
	void Update() 
	{
		if (wobbleAnimationName != null && wobbleDistance > 0.0f && player != null && currentState == State.Closed)
		{
			// The player counts as near when within wobbleDistance horizontally and
			// wobbleHeightTolerance vertically.
			bool shouldWobble = 
				Mathf.Abs(transform.position.x - player.transform.position.x) < wobbleDistance && 
				Mathf.Abs(transform.position.y - player.transform.position.y) < wobbleHeightTolerance;
			
			if (	animator.IsPlaying(closeAnimationName) && 
					!animator.IsPlaying(wobbleAnimationName) && 
					!animator.IsPlaying(openAnimationName) )
			{
				if (shouldWobble) //don't interupt wobble!
				{
					animator.Play(wobbleAnimationName);
				}
			}
			else if(animator.IsPlaying(wobbleAnimationName))
			{
				// After the wobble ends, the close animation is restored at its last frame so the
				// gate does not replay closing.
				if(animator[wobbleAnimationName].normalizedTime >= 1.0f)
				{
					animator.Play(closeAnimationName);
					animator[closeAnimationName].normalizedTime = 1.0f;
				}
			}
		}
	}
}
