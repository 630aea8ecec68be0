/*
 * Drives the knight's animation clips, particle effects and sounds from the state of a sibling
 * KnightMotion component. Start registers every configured clip with the Animation component and a
 * name-keyed table. Each Update reads the motion's attack and movement style, runs the handler for
 * the current State, and those handlers call SetState, which plays that state's clip and sounds.
 * LateUpdate spins the key transform, whose wind-up cycles are started by ActionSuccessful and
 * ReceivedHit. Played sounds and spawned prefabs are also passed to an optional KeyRecorder set
 * through Recorder.
 */
using UnityEngine;
using System.Collections;

public class KnightAnimation : MonoBehaviour {
	/// <summary>
	/// Values are cast to int and used as the Animation layer of each clip, so a clip on Overlay is
	/// layered above one on Base.
	/// </summary>
	public enum Layer {
		Base = 0,
		Attack = 1,
		Overlay = 3,
	}
	
	/// <summary>
	/// Inspector settings for one clip: fadeInSpeed is the CrossFade duration in seconds,
	/// partialBlendingRoots limit the clip to those transforms (and their children when
	/// blendRecursive), and soundAlternate replaces sound on about half of the plays.
	/// </summary>
	[System.Serializable]
	public class AnimationData {
		public AnimationClip animation;
		public Layer layer;
		public float fadeInSpeed = 0.3f;
		public AnimationBlendMode blendMode;
		public Transform[] partialBlendingRoots;
		public bool blendRecursive = true;
		public AudioClip sound;
		public AudioClip soundAlternate;
		public bool soundLoops;
		public bool autoPlaySound = true;
	}
	
	/// <summary>
	/// Animation state machine; each value has a handler called from Update and an entry case in
	/// SetState.
	/// </summary>
	private enum State {
		Idle,
		Run,
		Jump,
		DoubleJump,
		AirUp,
		AirDown,
		SlideGround,
		SlideAir,
		WallSlide,
		DeathAir,
		DeathGround,
		Victory,
	}
	
	public Animation knightAnim;
	public Transform key;
	public Collider mainCollider;
	public float blinkFrequency;
	public float blinkVariance;
	public AnimationData[] animations;
	
	public ParticleEmitter gearEffect;
	public ParticleEmitter wallSlideEffect;
	public GameObject landingEffect;
	public ParticleEmitter groundPoofEffect;
	public GameObject swordTrailEffect;
	
	public GameObject hitEffect;
	public Light hitLight;
	public float hitLightDuration;
	public GameObject takeHitEffect;
	
	public float keyUnwindSpeed;
	public float keyWindSpeed;
	public float keyWindPauseTime;
	public float keyWindTime;
	public int keyWindCyclesPerKeyPowerup;
	public int keyWindCyclesPerAction;
	
	public float hardLandingVelocity;
	public float overlayFadeOutTime;
	public float wallSlideSoundSpeed = -1f;
	
	KnightMotion motion;
	KnightInventory inventory;
	State currentState;
	KnightMotion.AttackType lastAttack;
	/// <summary>
	/// Maps clip name to its AnimationData; Play, PlayImmediate and PlaySound(string) cast the
	/// entry directly, so every name passed to them must be one of the configured clips.
	/// </summary>
	Hashtable animationLookup = new Hashtable();
	float nextBlinkTime;
	float hitLightTime;
	bool doubleJumped;
	/// <summary>
	/// Value of transform.right.x from the previous frame; comparing against it detects that the
	/// knight turned around.
	/// </summary>
	float lastX;
	
	/// <summary>
	/// Time.time when SetState last ran; StateDeathAir measures hitSoundDelay from it.
	/// </summary>
	float stateTime;
	
	public AudioMixer audioMixer;
	AudioDirector audioDirector;
	public AudioClip specialHitSound;
	public float hitSoundDelay;
	bool hitSpecialKillRegion;
	public float jumpSoundFrequency;
	
	public AudioClip waterDeathSound;
	public AudioClip pitDeathSound;
	public AudioClip pitDeathFallSound;
	public AudioClip collectKeySound;
	public AudioClip smallWindupSound;
	
	public AudioClip[] footstepSounds;
	public float footstepDelay;
	float nextFootstepTime;
	
	public AudioClip[] jumpGrunts;
	
	/// <summary>
	/// Total angle the key has turned; the whole value is applied on top of the key's local
	/// rotation as found at that point in each LateUpdate.
	/// </summary>
	float lastKeyRotation;
	enum KeyState {
		Forward,
		Paused,
		Reverse,
	}
	KeyState keyState;
	float keyStateTime;
	/// <summary>
	/// Number of reverse spins still owed before the key returns to Forward.
	/// </summary>
	int keyWindPhase;
	/// <summary>
	/// Most negative vertical velocity seen since the last SetState, compared with
	/// hardLandingVelocity on touchdown.
	/// </summary>
	float fallVelocity;
	/// <summary>
	/// Time at which the landing clip is faded out; 0 means no fade is pending.
	/// </summary>
	float landFadeOutTime;
	
	bool wallSlideSoundStarted;
	bool stateSoundPlayed;
	KeyRecorder recorder;
	
	public KeyRecorder Recorder { set { recorder = value; } }
	
	void Start () {
		// Set up the animation dictionary
		animationLookup.Clear();
		// Each clip is added under its own name with its layer, blend mode and mixing transforms;
		// Hashtable.Add throws on a duplicate name, so clip names must be unique.
		for (int i = 0; i < animations.Length; ++i) {
			AnimationData item = animations[i];
			knightAnim.AddClip(item.animation, item.animation.name);
			knightAnim[item.animation.name].layer = (int)item.layer;
			knightAnim[item.animation.name].blendMode = item.blendMode;
			for (int j = 0; j < item.partialBlendingRoots.Length; ++j) {
				knightAnim[item.animation.name].AddMixingTransform(item.partialBlendingRoots[j], item.blendRecursive);
			}
			animationLookup.Add(item.animation.name, item);
		}
		
		// Components are fetched before SetState, because SetState updates attachment visibility
		// through inventory.
		motion = GetComponent<KnightMotion>();
		inventory = GetComponent<KnightInventory>();
		
		// currentState starts at its default Idle, so the slide and wall-slide cleanup in SetState
		// does not fire here.
		SetState(State.Idle);
		lastAttack = KnightMotion.AttackType.None;
		nextBlinkTime = 0;
		if(gearEffect) { gearEffect.emit = false; }
		if(hitLight) { hitLight.gameObject.SetActive(false); }
		if(wallSlideEffect) { wallSlideEffect.emit = false; }
		if(groundPoofEffect) { groundPoofEffect.emit = false; }
		if(swordTrailEffect) { swordTrailEffect.SetActive(false); }
		doubleJumped = false;
		lastKeyRotation = 0;
		keyState = KeyState.Forward;
		keyStateTime = 0;
		keyWindPhase = 100;
		audioDirector = AudioDirector.GetDirector();
	}
	
	void Update () {
		KnightMotion.AttackType currentAttack = motion.Attack;
		
		// Check attack input
		if (lastAttack != currentAttack) {
			// Attack clips are only (re)started when the attack changes, not every frame.
			SetAttack(currentAttack);
		}
		
		// Check for shield flipping animations
		if (lastX != transform.right.x) {
			// Turning while the shield is up restarts the matching shield clip with no crossfade:
			// facing left (right.x < 0) uses "shieldUp", otherwise "shieldUpFlipped".
			if (currentAttack == KnightMotion.AttackType.ShieldUp) {
				if (transform.right.x < 0) {
					PlayImmediate("shieldUp");
				} else {
					PlayImmediate("shieldUpFlipped");
				}
			}
		}
		
		// Death overrides any state before the handler switch runs, so StateDeathAir already runs
		// in this same frame.
		if (currentState != State.DeathAir && currentState != State.DeathGround && motion.Style == KnightMotion.MovementStyle.Death) {
			SetState(State.DeathAir);
		}
		
		switch(currentState) {
		case State.Idle:		StateIdle();		break;
		case State.Run:			StateRun();			break;
		case State.Jump:		StateJump();		break;
		case State.DoubleJump:	StateDoubleJump();	break;
		case State.AirUp:		StateAirUp();		break;
		case State.AirDown:		StateAirDown();		break;
		case State.SlideGround:	StateSlideGround();	break;
		case State.SlideAir:	StateSlideAir();	break;
		case State.WallSlide:	StateWallSlide();	break;
		case State.DeathAir:	StateDeathAir();	break;
		case State.DeathGround:	StateDeathGround();	break;
		case State.Victory:		StateVictory();		break;
		default:
			Debug.LogError("Unknown animation state reached: " + currentState);
			break;
		}
		
		// Dust only while grounded, moving horizontally and not idle.
		if (motion.Grounded && groundPoofEffect && rigidbody.velocity.x != 0 && currentState != State.Idle) {
			groundPoofEffect.emit = true;
		}else if (groundPoofEffect) {
			groundPoofEffect.emit = false;
		}
		
		// Special handling for land animations
		if (landFadeOutTime > 0 && Time.time > landFadeOutTime) {
			if (knightAnim.IsPlaying("landHard")) {
				knightAnim.Blend("landHard", 0, overlayFadeOutTime);
			} else if (knightAnim.IsPlaying("landSoft")) {
				knightAnim.Blend("landSoft", 0, overlayFadeOutTime);
			}
			landFadeOutTime = 0;
		}else if (Time.time > nextBlinkTime) {
			// Handle blinking
			nextBlinkTime = Time.time + blinkFrequency + (Random.value * blinkVariance);
			knightAnim.Rewind("blink");
			Play("blink");
		}
		
		if (Time.time > hitLightTime && hitLight && hitLight.gameObject.activeInHierarchy) {
			hitLight.gameObject.SetActive(false);
		}
		
		// Stored after the state handlers so they compare against last frame's facing.
		lastX = transform.right.x;
	}
	
	/// <summary>
	/// Key spin: in Forward it turns at keyUnwindSpeed; in Reverse at keyWindSpeed for keyWindTime
	/// seconds, then keyWindPhase drops by one and, if any remain, it holds still for
	/// keyWindPauseTime and reverses again. With keyWindPhase 2: Reverse, Paused, Reverse, then
	/// Forward. While ground sliding the key does not move and no state advances, but the timers
	/// are absolute times, so time spent sliding still counts.
	/// </summary>
	void LateUpdate() {
		float unwindSpeed = keyUnwindSpeed;
		if (currentState != State.SlideGround && key) {
			if (keyState == KeyState.Reverse) {
				if (Time.time > keyStateTime + keyWindTime) {
					keyWindPhase--;
					if (keyWindPhase <= 0) {
						keyState = KeyState.Forward;
					} else {
						keyState = KeyState.Paused;
						keyStateTime = Time.time;
					}
				} else {
					unwindSpeed = keyWindSpeed;
				}
			} else if (keyState == KeyState.Paused) {
				if (Time.time > keyStateTime + keyWindPauseTime) {
					keyState = KeyState.Reverse;
					keyStateTime = Time.time;
				}
				unwindSpeed = 0;
			}
			lastKeyRotation += unwindSpeed * Time.deltaTime;
			Quaternion keyValue = key.localRotation;
			keyValue *= Quaternion.AngleAxis(lastKeyRotation, Vector3.up);
			key.localRotation = keyValue;
		}
	}
	
	private void Play(string animName) {
		AnimationData item = (AnimationData)animationLookup[animName];
		// CrossFade stops other clips on the same layer while fading this one in over fadeInSpeed
		// seconds.
		knightAnim.CrossFade(animName, item.fadeInSpeed);
		if (item.autoPlaySound) {
			PlaySound(item);
		}
	}
	
	private void PlayImmediate(string animName) {
		// Switches at once with no fade, for restarts that should not blend.
		knightAnim.Play(animName, PlayMode.StopSameLayer);
		AnimationData item = (AnimationData)animationLookup[animName];
		if (item.autoPlaySound) {
			PlaySound(item);
		}
	}
	
	private void Stop(string animName) {
		knightAnim.Stop(animName);
		// Zeroing the weight makes a later fade-in start from nothing rather than from the old
		// weight.
		knightAnim[animName].weight = 0;
	}
	
	private void PlaySound(string animName) {
		AnimationData anim = (AnimationData)animationLookup[animName];
		PlaySound(anim);
	}
	private void PlaySound(AnimationData anim) {
		// Needs audioMixer even for one-shots; looping sounds go through the mixer and are ended
		// by EndLooping in SetState, one-shots go through audioDirector.
		if (audioMixer && anim.sound) {
			AudioClip clipToPlay = anim.sound;
			if (anim.soundAlternate && Random.value > 0.5f) {
				clipToPlay = anim.soundAlternate;
			}
			if (anim.soundLoops) {
				audioMixer.PlayLooping(clipToPlay, AudioMixer.PlayMode.Fade);
			} else {
				audioDirector.PlayOneShot(clipToPlay, true);
			}
			if (recorder) {
				recorder.RecordAudio(clipToPlay, anim.soundLoops);
			}
		}
	}
	
	/// <summary>
	/// One-shot only; a null clip is ignored.
	/// </summary>
	private void PlaySound(AudioClip clipToPlay) {
		if (audioDirector && clipToPlay) {
			audioDirector.PlayOneShot(clipToPlay, true);
			if (recorder) {
				recorder.RecordAudio(clipToPlay, false);
			}
		}
	}
	
	/// <summary>
	/// Weapon is hidden while ground sliding, or while the shield is up unless double jumping; the
	/// shield is always shown. Attachments are only changed when their visibility differs, and the
	/// sword trail shows only when the sword is both visible and in use.
	/// </summary>
	void UpdateWeaponVisibility(KnightMotion.AttackType currentAttack, State currentState) {
		bool showWeapon = true;
		bool showShield = true;
		if (currentState == State.SlideGround) {
			showWeapon = false;
		} else if (currentAttack == KnightMotion.AttackType.ShieldUp && currentState != State.DoubleJump) {
			showWeapon = false;
		}
		if (swordTrailEffect) {
			if (showWeapon && currentAttack == KnightMotion.AttackType.Sword) {
				swordTrailEffect.SetActive(true);
			} else {
				swordTrailEffect.SetActive(false);
			}
		}
		if (showWeapon != inventory.IsAttachmentVisible(ItemDatabase.AttachPoint.Weapon)) {
			if (showWeapon) {
				inventory.ShowAttachment(ItemDatabase.AttachPoint.Weapon);
			} else {
				inventory.HideAttachment(ItemDatabase.AttachPoint.Weapon);
			}
		}
		if (showShield != inventory.IsAttachmentVisible(ItemDatabase.AttachPoint.Shield)) {
			if (showShield) {
				inventory.ShowAttachment(ItemDatabase.AttachPoint.Shield);
			} else {
				inventory.HideAttachment(ItemDatabase.AttachPoint.Shield);
			}
		}
	}
	
	void SetAttack(KnightMotion.AttackType attack) {
		lastAttack = attack;
		
		UpdateWeaponVisibility(attack, currentState);
		
		switch(attack) {
		case KnightMotion.AttackType.None:
			// No attack stops all three attack clips and zeroes their weights.
			Stop("shieldUp");
			Stop("shieldUpFlipped");
			Stop("sword");
			break;
		case KnightMotion.AttackType.ShieldUp:
			// Same facing rule as the turn check in Update.
			if (transform.right.x < 0) {
				Play("shieldUp");
			} else {
				Play("shieldUpFlipped");
			}
			break;
		case KnightMotion.AttackType.Sword:
			Play("sword");
			break;
		default:
			Debug.LogError("Unknown attack reached: " + attack);
			break;
		}
	}
	
	void SetState(State newState) {
		// Leaving WallSlide stops its particles and ends the looping sound; this cleanup only runs
		// when wallSlideEffect is assigned.
		if (currentState == State.WallSlide && wallSlideEffect && newState != State.WallSlide) {
			wallSlideEffect.emit = false;
			if (audioMixer) {
				audioMixer.EndLooping(AudioMixer.PlayMode.Fade);
				if (recorder) {
					recorder.RecordLoopEnd();
				}
			}
		}
		
		if (newState != State.SlideGround && currentState == State.SlideGround && audioMixer) {
			audioMixer.EndLooping(AudioMixer.PlayMode.Fade);
			if (recorder) {
				recorder.RecordLoopEnd();
			}
		}
		
		// Uses the incoming state, since currentState is only updated at the end of this method.
		UpdateWeaponVisibility(lastAttack, newState);
		// Reset to 0 so upward velocity never counts toward the landing check, as it is only
		// lowered by Mathf.Min.
		fallVelocity = 0;
		
		switch(newState) {
		case State.Idle:
			Play("idle");
			break;
		case State.Run:
			Play("run");
			break;
		case State.Jump:
			Play("jump");
			// Snapshot of the motion's flag; the air handlers detect a new double jump when it
			// stops matching.
			doubleJumped = motion.DoubleJumped;
			if (Random.value < jumpSoundFrequency) {
				// Random.Range with ints excludes the upper bound, so any index of jumpGrunts can
				// be chosen; the array needs at least one clip when jumpSoundFrequency is above 0.
				int jumpGruntIndex = Random.Range(0, jumpGrunts.Length);
				PlaySound(jumpGrunts[jumpGruntIndex]);
			}
			break;
		case State.DoubleJump:
			Play("doubleJump");
			doubleJumped = motion.DoubleJumped;
			if (Random.value < jumpSoundFrequency) {
				int jumpGruntIndex = Random.Range(0, jumpGrunts.Length);
				PlaySound(jumpGrunts[jumpGruntIndex]);
			}
			break;
		case State.AirUp:
			Play("airUp");
			break;
		case State.AirDown:
			Play("airDown");
			break;
		case State.SlideGround:
			// Landing clips are cut so they do not play over the slide.
			Stop("landHard");
			Stop("landSoft");
			Play("slide");
			break;
		case State.SlideAir:
			Play("airSlide");
			break;
		case State.WallSlide:
			Play("wallSlide");
			// A soft landing clip is also played on wall contact.
			Play("landSoft");
			if (wallSlideEffect) { wallSlideEffect.emit = true; }
			wallSlideSoundStarted = false;
			break;
		case State.DeathAir:
			Play("knockback");
			// The generic hit sound is skipped once a water or pit hit has played its own death
			// sound.
			if (!hitSpecialKillRegion) {
				PlaySound(specialHitSound);
			}
			stateSoundPlayed = false;
			if (takeHitEffect) {
				Vector3 spawnPos = transform.position;
				// Effect is spawned one unit lower on z than the knight.
				spawnPos.z--;
				SpawnObject(takeHitEffect, spawnPos);
			}
			break;
		case State.DeathGround:
			Play("knockdown");
			break;
		case State.Victory:
			Play("victory");
			break;
		default:
			Debug.LogError("Unknown animation state reached: " + currentState);
			break;
		}
		// stateSoundPlayed is reset after the switch, so the false set in the DeathAir case is
		// what handlers see.
		stateTime = Time.time;
		currentState = newState;
		stateSoundPlayed = false;
	}
	
	/// <summary>
	/// Idle is entered only from Start; grounded handlers return to Run, not Idle.
	/// </summary>
	void StateIdle() {
		if (Mathf.Abs(rigidbody.velocity.x) > 0.5f) {
			SetState(State.Run);
		}
	}
	
	void StateRun() {
		KnightMotion.MovementStyle motionStyle = motion.Style;
		
		if (!motion.Grounded) {
			if (motionStyle == KnightMotion.MovementStyle.Slide) {
				SetState(State.SlideAir);
			} else if (rigidbody.velocity.y < 0) {
				SetState(State.AirDown);
			} else {
				SetState(State.Jump);
			}
		} else {
			if (motionStyle == KnightMotion.MovementStyle.Slide) {
				SetState(State.SlideGround);
			} else if (Time.time > nextFootstepTime && footstepSounds.Length > 0) {
				int footstepIndex = Random.Range(0, footstepSounds.Length);
				nextFootstepTime = Time.time + footstepSounds[footstepIndex].length + footstepDelay;
				PlaySound(footstepSounds[footstepIndex]);
			}
		}
	}
	
	/// <summary>
	/// Check order sets priority: slide, wall slide, falling, a new double jump, then turning,
	/// which rewinds the jump clip, and finally a finished jump clip moves to AirUp.
	/// </summary>
	void StateJump() {
		KnightMotion.MovementStyle motionStyle = motion.Style;
		
		if (!motion.Grounded) {
			if (motionStyle == KnightMotion.MovementStyle.Slide) {
				SetState(State.SlideAir);
			} else if(motionStyle == KnightMotion.MovementStyle.WallSlide) {
				SetState(State.WallSlide);
			} else if (rigidbody.velocity.y < 0) {
				SetState(State.AirDown);
			} else if (doubleJumped != motion.DoubleJumped) {
				SetState(State.DoubleJump);
			} else if (lastX != transform.right.x) {
				knightAnim["jump"].normalizedTime = 0;
			} else if (knightAnim["jump"].normalizedTime >= 1) {
				SetState(State.AirUp);
			}
		} else {
			SpawnLandingPoof();
			if (motionStyle == KnightMotion.MovementStyle.Slide) {
				SetState(State.SlideGround);
			} else {
				SetState(State.Run);
			}
		}
	}
	
	void StateDoubleJump() {
		KnightMotion.MovementStyle motionStyle = motion.Style;
		
		if (!motion.Grounded) {
			if (motionStyle == KnightMotion.MovementStyle.Slide) {
				SetState(State.SlideAir);
			} else if(motionStyle == KnightMotion.MovementStyle.WallSlide) {
				SetState(State.WallSlide);
			} else if (rigidbody.velocity.y < 0) {
				SetState(State.AirDown);
			} else if (lastX != transform.right.x) {
				// Turning during a double jump switches to the plain jump clip.
				SetState(State.Jump);
			} else if (knightAnim["doubleJump"].normalizedTime >= 1) {
				SetState(State.AirUp);
			}
		} else {
			SpawnLandingPoof();
			if (motionStyle == KnightMotion.MovementStyle.Slide) {
				SetState(State.SlideGround);
			} else {
				SetState(State.Run);
			}
		}
	}
	
	void StateAirUp() {
		KnightMotion.MovementStyle motionStyle = motion.Style;
		
		if (!motion.Grounded) {
			if (motionStyle == KnightMotion.MovementStyle.Slide) {
				SetState(State.SlideAir);
			} else if(motionStyle == KnightMotion.MovementStyle.WallSlide) {
				SetState(State.WallSlide);
			} else if (doubleJumped != motion.DoubleJumped) {
				SetState(State.DoubleJump);
			} else if (rigidbody.velocity.y < 0) {
				SetState(State.AirDown);
			} else if (lastX != transform.right.x) {
				SetState(State.Jump);
			}
		} else {
			SpawnLandingPoof();
			if (motionStyle == KnightMotion.MovementStyle.Slide) {
				SetState(State.SlideGround);
			} else {
				SetState(State.Run);
			}
		}
	}
	
	void StateAirDown() {
		KnightMotion.MovementStyle motionStyle = motion.Style;
		
		if (!motion.Grounded) {
			if (motionStyle == KnightMotion.MovementStyle.Slide) {
				SetState(State.SlideAir);
			} else if(motionStyle == KnightMotion.MovementStyle.WallSlide) {
				SetState(State.WallSlide);
			} else if (doubleJumped != motion.DoubleJumped) {
				SetState(State.DoubleJump);
			} else if (lastX != transform.right.x || rigidbody.velocity.y > 0) {
				SetState(State.Jump);
			}
			
			// Tracks the fastest downward speed of this fall.
			fallVelocity = Mathf.Min(rigidbody.velocity.y, fallVelocity);
		} else {
			SpawnLandingPoof();
			if (motionStyle == KnightMotion.MovementStyle.Slide) {
				SetState(State.SlideGround);
			} else {
				// Example: with hardLandingVelocity -10, a fall that reached -12 plays landHard;
				// one that reached -8 plays landSoft.
				if (fallVelocity < hardLandingVelocity) {
					Play("landHard");
					float length = knightAnim["landHard"].length;
					landFadeOutTime = Time.time + length;
					// Equals nextBlinkTime plus the clip length, pushing the pending blink past
					// the landing; Update then fades the clip at landFadeOutTime while SetState
					// moves on to Run.
					nextBlinkTime = Time.time + (nextBlinkTime - Time.time) + length;
				} else {
					Play("landSoft");
					float length = knightAnim["landSoft"].length;
					landFadeOutTime = Time.time + length;
					nextBlinkTime = Time.time + (nextBlinkTime - Time.time) + length;
				}
				SetState(State.Run);
			}
		}
	}
	
	void StateSlideGround() {
		KnightMotion.MovementStyle motionStyle = motion.Style;
		
		if (!motion.Grounded) {
			if (motionStyle == KnightMotion.MovementStyle.Slide) {
				SetState(State.SlideAir);
			} else if (rigidbody.velocity.y < 0) {
				SetState(State.AirDown);
			} else {
				SetState(State.Jump);
			}
		} else if (motionStyle != KnightMotion.MovementStyle.Slide) {
			SetState(State.Run);
		}
	}

	void StateSlideAir() {
		KnightMotion.MovementStyle motionStyle = motion.Style;
		
		if (!motion.Grounded) {
			if (motionStyle == KnightMotion.MovementStyle.WallSlide) {
				SetState(State.WallSlide);
			}else if (motionStyle != KnightMotion.MovementStyle.Slide) {
				SetState(State.AirDown);
			}
		} else {
			SpawnLandingPoof();
			if (motionStyle == KnightMotion.MovementStyle.Slide) {
				SetState(State.SlideGround);
			} else {
				SetState(State.Run);
			}
		}
	}
	
	void StateWallSlide() {
		KnightMotion.MovementStyle motionStyle = motion.Style;
		
		if (!motion.Grounded) {
			if (motionStyle != KnightMotion.MovementStyle.WallSlide) {
				if (rigidbody.velocity.y < 0) {
					SetState(State.AirDown);
				} else {
					SetState(State.Jump);
				}
			}else if (!wallSlideSoundStarted) {
				// Sound starts once the downward speed passes wallSlideSoundSpeed, for example
				// falling faster than 1 unit per second with the default -1.
				if (rigidbody.velocity.y < wallSlideSoundSpeed) {
					PlaySound("wallSlide");
					wallSlideSoundStarted = true;
				}
			}
		} else {
			SetState(State.Run);
		}
	}
	
	void StateDeathAir() {
		// Settles when grounded and speed is below about 0.32 (squared magnitude 0.1); until then
		// the knockback sound plays once, hitSoundDelay seconds after entering the state.
		if (motion.Grounded && rigidbody.velocity.sqrMagnitude < 0.1f) {
			SpawnLandingPoof();
			SetState(State.DeathGround);
		}else{
			if (!stateSoundPlayed && (Time.time - stateTime) > hitSoundDelay) {
				PlaySound("knockback");
				stateSoundPlayed = true;
			}
		}
	}
	
	void StateDeathGround() {
		if (rigidbody.velocity.sqrMagnitude > 0.1f && !motion.Grounded) {
			SetState(State.DeathAir);
		}
	}
	
	/// <summary>
	/// No exits; only the death override in Update leaves Victory.
	/// </summary>
	void StateVictory() {
	}
	
	public void ActionSuccessful(Vector3 hitPoint) {
		// Adds cycles up to keyWindCyclesPerKeyPowerup; with 1 owed, 2 per action and a cap of 4,
		// 3 are owed. A key already reversing or paused keeps its timing and just runs longer.
		keyWindPhase = Mathf.Min(keyWindPhase + keyWindCyclesPerAction, keyWindCyclesPerKeyPowerup);
		if (keyState == KeyState.Forward) {
			keyState = KeyState.Reverse;
			keyStateTime = Time.time;
		}
		if (smallWindupSound) {
			PlaySound(smallWindupSound);
		}
		if (lastAttack == KnightMotion.AttackType.Sword && hitLight) {
			hitLight.gameObject.SetActive(true);
			hitLightTime = Time.time + hitLightDuration;
			if (hitEffect) {
				// hitPoint is a copy, so this offset only moves the spawned effect.
				hitPoint.z--;
				SpawnObject(hitEffect, hitPoint);
			}
		}
	}
	
	public void ReceivedHit(HitRecord.HitType type) {
		if (type == HitRecord.HitType.WindUpKey) {
			// A key pickup sets the full number of wind cycles instead of adding to them.
			keyWindPhase = keyWindCyclesPerKeyPowerup;
			if (keyState == KeyState.Forward) {
				keyState = KeyState.Reverse;
				keyStateTime = Time.time;
			}
			if (collectKeySound) {
				PlaySound(collectKeySound);
			}
		} else if (type == HitRecord.HitType.Gear) {
			// One gear particle at a time: it is only emitted when none is alive.
			if (gearEffect && gearEffect.particleCount == 0) {
				gearEffect.Emit(1);
			}
		} else if (type == HitRecord.HitType.Water && waterDeathSound) {
			hitSpecialKillRegion = true;
			PlaySound(waterDeathSound);
		} else if (type == HitRecord.HitType.Pit && pitDeathSound) {
			PlaySound(pitDeathSound);
			PlaySound(pitDeathFallSound);
			hitSpecialKillRegion = true;
		}
	}
	
	public void LevelEnd(Vector3 position) {
		// Victory plays its clip; its handler does nothing further.
		SetState(State.Victory);
	}
	
	void SpawnLandingPoof() {
		if (landingEffect != null && mainCollider != null) {
			Vector3 spawnPos = transform.position;
			// Spawns at the bottom of the collider bounds, since extents.y is half their height.
			spawnPos.y -= mainCollider.bounds.extents.y;
			SpawnObject(landingEffect, spawnPos);
		}
	}
	
	GameObject SpawnObject(GameObject prefab, Vector3 position) {
		if (recorder) {
			// Spawn is recorded before the object is created; the new instance is returned with no
			// rotation.
			recorder.RecordSpawn(prefab, position);
		}
		return (GameObject)Instantiate(prefab, position, Quaternion.identity);
	}
}
