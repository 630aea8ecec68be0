/*
 * Drives a side-scrolling knight as a per-frame state machine on a Rigidbody. Update reads input
 * for jumping, wall jumping, double jumping, sliding, shield and sword. It then ends timed attacks
 * and runs the handler for the current State, which moves the body by raycasting for ground, walls
 * and ceilings. Hit sorts incoming HitRecords into blocks, kills, camera changes, or hits offered
 * to registered TakeHitDelegates. Death states wait out a timer and then call Die, which reports
 * to GameProgression and resets the level. Only worldCollider collides; its capsule shape is
 * copied from normalCollider or slideCollider as the knight enters or leaves Slide.
 */
using UnityEngine;
using AdventureTime;
using System.Collections.Generic;

public class KnightMotion : MonoBehaviour {

	/// <summary>
	/// ShieldUp and Sword each turn on their own trigger volume through SetAttack; None turns both
	/// off.
	/// </summary>
	public enum AttackType {
		None,
		ShieldUp,
		Sword,
	}

	/// <summary>
	/// Reported through Style. Several States share one style: Running, Jump and Fall report
	/// Normal, and all three death states report Death.
	/// </summary>
	public enum MovementStyle {
		Normal,
		Slide,
		WallSlide,
		Death,
	}

	/// <summary>
	/// After Start, currentState changes only through SetState, and UpdateState picks the per-frame
	/// handler from it.
	/// </summary>
	private enum State {
		Running,
		Jump,
		Fall,
		WallSlide,
		Slide,
		DieAir,
		DieGround,
		DiePit,
	}

	/// <summary>
	/// Returns true when the handler absorbed the hit; Hit uses the result differently for
	/// TimeDepleted and for damaging hit types.
	/// </summary>
	public delegate bool TakeHitDelegate(HitRecord.HitType hitType);

	/// <summary>
	/// RunOnGround takes the direction from this vector scaled by the facing direction, and the
	/// magnitude from speedMagnitude.
	/// </summary>
	public Vector3 speed;
	public float speedUpMultiplier = 2f;
	public float groundSearchDistance = 1.8f;
	public float wallSearchDistance = 1f;
	public float wallMinimumSize;
	public float wallJumpSearchDistance = 1.5f;
	
	/// <summary>
	/// Jump forces are applied with Vector3.Scale against (transform.right + transform.up), so x
	/// follows the facing and y points up. For example, jumpForce (3, 8, 0) while facing left adds
	/// (-3, 8, 0).
	/// </summary>
	public Vector3 jumpForce;
	public Vector3 doubleJumpForce;
	public Vector3 wallJumpForce;
	/// <summary>
	/// After entering WallSlide, StateWallSlide holds the velocity at zero for this many seconds.
	/// </summary>
	public float wallJumpStickTime;
	public GameObject shieldUpVolume;
	public GameObject swordVolume;

	public CapsuleCollider normalCollider;
	public CapsuleCollider slideCollider;
	public CapsuleCollider worldCollider;

	/// <summary>
	/// The two ground rays in FindGround start this far along transform.right. The back ray is
	/// slightly behind the centre and the front ray is ahead of it.
	/// </summary>
	public float frontOffset = 0.5f;
	private float backOffset = -0.125f;

	public float shieldDuration;

	public float swordDuration = 1.5f;
	public float swordSpeedMultiplier = 1f;
	
	public float shieldSpeedMultiplier = 1f;
	
	/// <summary>
	/// A jump pressed in Jump or Fall counts as a wall jump while Time.time - lastWallHitTime is
	/// below this value.
	/// </summary>
	public float wallJumpActivationWindow = 0.5f;
	/// <summary>
	/// When the wall behind a wall-sliding knight disappears, lastWallHitTime is back-dated so that
	/// only this much of the activation window remains. With a window of 0.5, this value at 0.1 and
	/// the time at 10, it becomes 9.6, and wall jumps stay possible until 10.1.
	/// </summary>
	public float wallJumpFromFallWindow;
	
	public float wallSlideDrag;
	public float maxFallSpeed;
	public float maxWallSlideSpeed;

	public float slideCeilingSearchDistance = 1f;
	public float minSlideTime;
	public float groundDeathTime;
	public float airDeathTime;

	public Vector3 knockbackVelocity;

	public float pitDeathTime;
	/// <summary>
	/// The double jump needs more than this many seconds since the last ground contact. A Fall jump
	/// within this time is treated as an ordinary ground jump.
	/// </summary>
	public float doubleJumpActivationDelay = 0.05f;
	/// <summary>
	/// A slide cannot start for this long after leaving the ground in Jump.
	/// </summary>
	public float jumpToSlideActivationDelay = 0.1f;

	private bool touchingGround;
	/// <summary>
	/// Only ever set to Time.time; the timing checks also require it to be above 0, so a value of 0
	/// counts as never grounded.
	/// </summary>
	private float lastGroundedTime;
	private float speedMagnitude;
	private Vector3 currentSpeed;
	private Vector3 movementDirection;
	private Vector3 lastDown;
	private bool doubleJumped;
	private bool frozen;
	/// <summary>
	/// A value of 0 means no recent wall contact. RunOnGround and every wall jump clear it.
	/// </summary>
	private float lastWallHitTime;
	private bool lowCeiling;
	private float attackDuration;
	private State currentState;
	private MovementStyle currentStyle;
	private AttackType currentAttack;
	private float attackStartTime;
	/// <summary>
	/// Holds the state's start time in WallSlide and Slide, and the time of death in the three
	/// death states.
	/// </summary>
	private float timer;
	/// <summary>
	/// An attack pressed under a low ceiling; CheckAttack starts it once the ceiling clears if the
	/// key is still held.
	/// </summary>
	private AttackType queuedAttack;
	private KnightInventory inventory;
	/// <summary>
	/// Scratch vector shared by many methods. FindWall overwrites it, so no caller may keep a value
	/// in it across that call.
	/// </summary>
	private Vector3 workspaceVector;
	private Vector3 deathPosition;
	private HitRecord.HitType deathHitType;
	private bool firstFrame = true;
	private bool levelIsOver;
	private List<TakeHitDelegate> takeHitDelegates = new List<TakeHitDelegate>();

	public bool invincibleDebug = false;

	public MovementStyle Style {
		get { return currentStyle; }
	}

	public AttackType Attack {
		get { return currentAttack; }
	}

	public bool Grounded {
		get { return touchingGround; }
	}

	public bool DoubleJumped {
		get { return doubleJumped; }
	}

	/// <summary>
	/// worldCollider takes the standing shape, and both template colliders are turned off so that
	/// only worldCollider takes part in physics.
	/// </summary>
	void Awake() {

		// Initialize all the colliders
		CopyCollider(normalCollider, worldCollider);
		normalCollider.gameObject.SetActive(false);
		slideCollider.gameObject.SetActive(false);
	}

	void Start() {
		speedMagnitude = speed.magnitude;
		currentSpeed = speed;
		movementDirection = transform.right;

		firstFrame = true;

		// Gravity is normalised here to give the initial down direction.
		lastDown = Physics.gravity;
		lastDown.Normalize();

		shieldUpVolume.SetActive(false);
		swordVolume.SetActive(false);

		currentState = State.Running;
		attackStartTime = 0f;
		currentAttack = AttackType.None;
		currentStyle = MovementStyle.Normal;
		inventory = GetComponent<KnightInventory>();

		rigidbody.velocity = Vector3.zero;

		deathPosition = Vector3.zero;
		invincibleDebug = false;
	}

	/// <summary>
	/// Freeze or a zero time scale skips the whole frame, timers included. UpdateInput runs before
	/// firstFrame is cleared, so it returns early on the first live frame. The life countdown also
	/// starts on that frame.
	/// </summary>
	void Update() {
		if (frozen || Time.timeScale == 0) {
			return;
		}

		UpdateInput();

		if (firstFrame) {
			inventory.BeginLifeCountdown();
			firstFrame = false;
		}

		UpdateAttack();
		UpdateState();

		if (invincibleDebug) {
			inventory.ActionSuccessful();
		}
	}

	/// <summary>
	/// Processes a received hit.
	/// </summary>
	/// <param name="hit">The hit that was received.</param>
	void Hit(HitRecord hit) {
		// This flag is sent to the other object as HitResponse once the switch has finished.
		bool hitProcessed = false;
		switch (hit.Type) {

		case HitRecord.HitType.KillInstantly:
			deathHitType = HitRecord.HitType.KillInstantly;
			deathPosition = transform.position;
			hitProcessed = true;
			Die();
			break;

		// Water and pit deaths go through DiePit, so Die runs only after pitDeathTime.
		case HitRecord.HitType.Water:
		case HitRecord.HitType.Pit:

			// Kills the player.
			deathHitType = hit.Type;
			deathPosition = transform.position;
			hitProcessed = true;
			SetState(State.DiePit);
			gameObject.SendMessage("ReceivedHit", hit.Type, SendMessageOptions.DontRequireReceiver);
			break;

		case HitRecord.HitType.DisconnectCamera:
			
			// Only clears the follow target when the object tagged MainCamera carries a
			// FollowCameraScript.
			GameObject cameraObject = GameObject.FindWithTag("MainCamera");
			if (cameraObject != null) {
				FollowCameraScript followComponent = cameraObject.GetComponent<FollowCameraScript>();
				if (followComponent) {
					followComponent.FollowTarget = null;
				}
			}
			hitProcessed = true;
			break;

		case HitRecord.HitType.TimeDepleted:

			// Passes the hit off to any attached delegates until one handles it.
			for (int i = 0; i < takeHitDelegates.Count; ++i) {
				// Stops at the first delegate that returns true. hitProcessed stays false on this
				// path.
				if (takeHitDelegates[i](hit.Type)) {
					break;
				}
			}
			break;

		case HitRecord.HitType.TimeOver:
			deathHitType = HitRecord.HitType.TimeOver;
			deathPosition = transform.position;
			Die();
			hitProcessed = true;
			break;

		case HitRecord.HitType.Flame:
		case HitRecord.HitType.ShieldBlockable:
		case HitRecord.HitType.ShieldBlockableFire:
		case HitRecord.HitType.Enemy:

			// Send this along to anything that might want it
			Vector3 hitLocation = transform.position - hit.Other.transform.position;
			hitLocation /= 3f;
			hitLocation += hit.Other.transform.position;
			bool handled = false;
			bool successfulAction = false;
			bool swordUsed = (hit.Collider == swordVolume.collider);
			// A blockable hit is absorbed only while the shield is up. The fire variant also
			// passes a WindUpKey hit on to other receivers.
			if (hit.Type == HitRecord.HitType.ShieldBlockable || hit.Type == HitRecord.HitType.ShieldBlockableFire) {
				if (currentAttack == AttackType.ShieldUp) {
					handled = true;
					successfulAction = true;

					if (hit.Type == HitRecord.HitType.ShieldBlockableFire) {
						// Perform a sub attack
						gameObject.SendMessage("ReceivedHit", HitRecord.HitType.WindUpKey, SendMessageOptions.DontRequireReceiver);
					}
				}
			} else if (hit.Type == HitRecord.HitType.Enemy && hit.Collision != null) {
				// Check if this was a sword hit through the collision
				for (int i = 0; i < hit.Collision.contacts.Length; ++i) {
					ContactPoint contact = hit.Collision.contacts[i];
					if (contact.thisCollider == swordVolume.collider || contact.otherCollider == swordVolume.collider) {
						swordUsed = true;
					}
				}
			}

			// While the sword is out, an Enemy hit never hurts, but it counts as a success only if
			// the sword touched it. Blockable and Flame hits are absorbed only when the sword was
			// involved.
			if (currentAttack == AttackType.Sword) {
				// If the player is attacking, don't take damage; a sword hit on an enemy
				// counts as a successful action.
				handled = swordUsed || hit.Type == HitRecord.HitType.Enemy;
				successfulAction = (swordUsed && hit.Type == HitRecord.HitType.Enemy);
			}

			if (!handled) {
				// Passes the hit off to any attached delegates - if none handle it, kills the player.
				for (int i = 0; i < takeHitDelegates.Count; ++i) {
				    if (takeHitDelegates[i](hit.Type)) {
						handled = true;
						successfulAction = true;
				    }
				}
			}

			// Success takes priority over damage. An unhandled hit goes to TakeHit, which may
			// start the airborne death.
			if (successfulAction) {
				gameObject.SendMessage("ActionSuccessful", hitLocation, SendMessageOptions.DontRequireReceiver);
			}
			else if (!handled) {
			    TakeHit(hit.Type);
			}

			hitProcessed = !handled;
			break;
			
		// Any other hit type is passed on to other components on this object and reported as
		// processed.
		default:
			// Unhandled things will be handled by someone else
			gameObject.SendMessage("ReceivedHit", hit.Type, SendMessageOptions.DontRequireReceiver);
			hitProcessed = true;
			break;
		}

		hit.Other.SendMessage("HitResponse", hitProcessed, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Has no effect while invincible, after the level has ended, or once DieAir or DieGround has
	/// started. The knockback x is mirrored by the facing direction: (-4, 6, 0) while facing left
	/// (x = -1) becomes (4, 6, 0).
	/// </summary>
	void TakeHit(HitRecord.HitType type) {
		if (!invincibleDebug && currentState != State.DieGround && currentState != State.DieAir && !levelIsOver) {
			SetState(State.DieAir);
			Vector3 newVelocity = knockbackVelocity;
			newVelocity.x *= movementDirection.x;
			rigidbody.velocity = newVelocity;
			deathPosition = transform.position;
			deathHitType = type;
		}
	}

	/// <summary>
	/// Callers must set deathPosition and deathHitType first, because both are reported here.
	/// </summary>
	void Die() {
		if (!invincibleDebug && !levelIsOver) {
			inventory.StopLifeCountdown();
			GameProgression.Instance.PlayerDeath(deathPosition, deathHitType);
			GameProgression.Instance.ResetLevel();
		}
	}

	/// <summary>
	/// The effect lasts only until SetState(Running) or SetAttack resets currentSpeed to speed.
	/// </summary>
	void SpeedUp() {
		currentSpeed = speed * speedUpMultiplier;
		speedMagnitude = currentSpeed.magnitude;
	}
	public void SetSpeedMultiplier(float multiplier) {
		currentSpeed = speed * multiplier;
		speedMagnitude = currentSpeed.magnitude;
	}

	void Teleported() {
		// Clears ground contact so that the next state update searches for ground again from the
		// new position.
		touchingGround = false;
		lastDown = -transform.up;
	}

	/// <summary>
	/// Update returns early while frozen, and a kinematic rigidbody is no longer moved by physics.
	/// </summary>
	public void Freeze() {
		frozen = true;
		rigidbody.isKinematic = true;
	}

	void Unfreeze() {
		frozen = false;
		rigidbody.isKinematic = false;
	}

	/// <summary>
	/// Registering the same handler twice makes it run twice. Remove takes out one occurrence at a
	/// time.
	/// </summary>
	public void RegisterTakeHitDelegate(TakeHitDelegate handler) {
		takeHitDelegates.Add(handler);
	}

	public void UnregisterTakeHitDelegate(TakeHitDelegate handler) {
		takeHitDelegates.Remove(handler);
	}

	/// <summary>
	/// Resets the state and the attack before freezing, and levelIsOver then blocks TakeHit and
	/// Die. When ground lies within 10 units below, the knight stands on it at the target x with
	/// its centre half a collider height above the surface. Otherwise the knight is placed exactly
	/// at the given position.
	/// </summary>
	public void LevelEnd(Vector3 position) {
		SetState(State.Running);
		SetAttack(AttackType.None);

		Freeze();
		inventory.StopLifeCountdown();
		levelIsOver = true;

		CopyCollider(normalCollider, worldCollider);
		int groundMask = Constants.MakeLayerMask(Constants.Layers.SolidToPlayer, Constants.Layers.SolidToPlayerOnly, Constants.Layers.SolidToPlayerTriggerTouch);
		RaycastHit hitSurface;
		if (Physics.Raycast(transform.position, -transform.up, out hitSurface, 10f, groundMask)) {
			Vector3 ourPosition = transform.position;
			ourPosition.x = position.x;
			ourPosition.y = hitSurface.point.y + worldCollider.bounds.extents.y;
			transform.position = ourPosition;
		} else {
			transform.position = position;
		}
		// Turns a quarter turn about the up axis. The direction of the turn depends on the sign of
		// the facing x.
		transform.rotation = transform.rotation * Quaternion.AngleAxis(90f * Mathf.Sign(transform.right.x), Vector3.up);
	}

	/// <summary>
	/// After moving, RunOnGround runs at once so that ground contact and running velocity are set
	/// on this same frame.
	/// </summary>
	public void SnapToPosition(Vector3 position) {
		SetState(State.Running);
		transform.position = position;
		rigidbody.velocity = Vector3.zero;
		Teleported();
		RunOnGround();
	}

	void UpdateInput() {
		
		InputManager input = InputManager.Instance;

		// Skip a frame early in the game so the list of actions can get lined up.
		if (firstFrame) {
			return;
		}

		// Skip all inputs if the player is dying.
		if (currentState == State.DieAir
		    || currentState == State.DieGround
		    || currentState == State.DiePit) {
			return;
		}

		if (input.GetTriggered(Constants.ActionToKey(Constants.ActionKeyMap.Jump)) && inventory.JumpAllowed) {
			Logger.Log("State = "+currentState+", touchingGround = "+touchingGround+", lowCeiling = "+lowCeiling);
			// A plain jump is allowed from Running, or from a Slide that is on the ground with
			// nothing overhead.
			if (currentState == State.Running || (currentState == State.Slide && touchingGround && !lowCeiling)) {
				SetState(State.Jump);
				rigidbody.velocity += Vector3.Scale(jumpForce, transform.right + transform.up);

				Logger.Log("Jumped! " + Time.time);
			} else if (currentState == State.WallSlide && inventory.WallJumpAllowed) {
				doubleJumped = false;
				lastWallHitTime = 0f;
				// Vertical velocity is cleared before the force is added, so the jump height does
				// not depend on how fast the knight was falling.
				workspaceVector = rigidbody.velocity;
				workspaceVector.y = 0f;
				rigidbody.velocity = workspaceVector;
				rigidbody.velocity += Vector3.Scale(wallJumpForce, transform.right + transform.up);
				rigidbody.drag = 0f;
				currentStyle = MovementStyle.Normal;
				
				SetState(State.Jump);
				Logger.Log("Wall jumped! " + Time.time);
			} else if ((currentState == State.Jump || currentState == State.Fall)) {
				// Normally lastWallHitTime is set when the player hits a wall.
				// The activation window allows the player a brief amount of time to
				// activate wall jump after hitting the wall.
				bool active = (inventory.WallJumpAllowed && (lastWallHitTime > 0f && Time.time - lastWallHitTime < wallJumpActivationWindow));
				bool doubleJumpActive = (inventory.DoubleJumpAllowed && (lastGroundedTime > 0f && Time.time - lastGroundedTime > doubleJumpActivationDelay));
				RaycastHit hitSurface;
				// If no wall was touched recently but one lies ahead within
				// wallJumpSearchDistance, HitWall turns the knight away from it. The knight is
				// then placed half a collider width from the wall before jumping.
				if (!active && FindWall(transform.right, out hitSurface, wallJumpSearchDistance)) {
					HitWall();
					workspaceVector = transform.position;
					float dir = Mathf.Sign(transform.position.x - hitSurface.point.x);
					workspaceVector.x = hitSurface.point.x + worldCollider.bounds.extents.x * 0.5f * dir;
					transform.position = workspaceVector;
					active = true;
				}

				if (active) {
					doubleJumped = false;
					lastWallHitTime = 0f;
					workspaceVector = rigidbody.velocity;
					workspaceVector.y = 0f;
					rigidbody.velocity = workspaceVector;
					rigidbody.velocity += Vector3.Scale(wallJumpForce, transform.right + transform.up);
					rigidbody.drag = 0f;
					currentStyle = MovementStyle.Normal;
					SetState(State.Jump);
					Logger.Log("Wall jumped! " + Time.time);
				}
				else if (!doubleJumped && doubleJumpActive) {
					doubleJumped = true;
					workspaceVector = rigidbody.velocity;
					workspaceVector.y = 0f;
					rigidbody.velocity = workspaceVector;
					rigidbody.velocity += Vector3.Scale(doubleJumpForce, transform.right + transform.up);

					Logger.Log("Double jumped! " + Time.time);
				}
				else if (currentState == State.Fall && lastGroundedTime > 0f && Time.time - lastGroundedTime < doubleJumpActivationDelay) {
					SetState(State.Jump);
					rigidbody.velocity += Vector3.Scale(jumpForce, transform.right + transform.up);

					Logger.Log("Jumped! " + Time.time);
				}
			}
		}

		// No sword is allowed while wall sliding.
		bool attackAllowed = (currentStyle != MovementStyle.WallSlide) && inventory.AttackAllowed;

		bool jumpToSlideOkay = true;
		if (currentState == State.Jump && lastGroundedTime > 0f && Time.time - lastGroundedTime < jumpToSlideActivationDelay) {
			jumpToSlideOkay = false;
		}

		// Slide has priority, then shield, then sword. Slide reacts to the key being held rather
		// than just pressed, but not just after leaving the ground. The empty shield branch stops
		// the sword check once the shield has started.
		if (inventory.SlideAllowed && currentState != State.Slide && currentState != State.WallSlide && input.GetPressed(Constants.ActionToKey(Constants.ActionKeyMap.Slide)) && jumpToSlideOkay) {
			SetAttack(AttackType.None);
			SetState(State.Slide);
		} else if (inventory.ShieldAllowed && CheckAttack(Constants.ActionToKey(Constants.ActionKeyMap.ShieldUp), AttackType.ShieldUp)) {
		} else if (attackAllowed) {
			CheckAttack(Constants.ActionToKey(Constants.ActionKeyMap.Sword), AttackType.Sword);
		}

		// Forcibly keep us from attacking if it's not allowed
		if (!attackAllowed && currentAttack == AttackType.Sword) {
			SetAttack(AttackType.None);
		}
	}

	/// <summary>
	/// A fresh press under a low ceiling is queued; otherwise it starts the attack, leaving Slide
	/// for Running. A key that stays held starts a queued attack of the same kind once the ceiling
	/// clears. Returns true only when an attack started on this call.
	/// </summary>
	bool CheckAttack(InputManager.KeyType key, AttackType attack) {
		bool activated = false;
		InputManager input = InputManager.Instance;
		if (input.GetPressed(key)) {
			if (input.GetTriggered(key)) {
				if (lowCeiling) {
					QueueAttack(attack);
				}
				else {
					if (currentState == State.Slide) {
						SetState(State.Running);
					}
					SetAttack(attack);
					activated = true;
					QueueAttack(AttackType.None);
				}
			}
			else if (!lowCeiling && queuedAttack == attack) {
				if (currentState == State.Slide) {
					SetState(State.Running);
				}
				SetAttack(attack);
				activated = true;
				QueueAttack(AttackType.None);
			}
		}

		return activated;
	}

	void SetState(State newState) {
		// Re-entering the current state is ignored, so timers and colliders are not reset by
		// repeated calls.
		if (newState == currentState) {
			return;
		}

		// Leaving Slide restores the standing capsule.
		if (currentState == State.Slide) {
			CopyCollider(normalCollider, worldCollider);
			lowCeiling = false;
		}

		// Drag is reset on every change; only WallSlide sets it again.
		rigidbody.drag = 0f;
		switch (newState) {
		case State.Jump:
			touchingGround = false;
			currentStyle = MovementStyle.Normal;
			break;

		case State.Fall:
			touchingGround = false;
			currentStyle = MovementStyle.Normal;
			break;

		case State.Running:
			currentSpeed = speed;
			speedMagnitude = speed.magnitude;
			currentStyle = MovementStyle.Normal;
			break;

		case State.WallSlide:
			rigidbody.drag = wallSlideDrag;
			currentStyle = MovementStyle.WallSlide;
			timer = Time.time;
			break;

		case State.Slide:
			lowCeiling = false;
			CopyCollider(slideCollider, worldCollider);
			currentStyle = MovementStyle.Slide;
			timer = Time.time;
			break;

		// Each death state stops the life countdown, drops any attack and sets timer to the moment
		// Die should run.
		case State.DieAir:
			currentStyle = MovementStyle.Death;
			timer = Time.time + airDeathTime;
			inventory.StopLifeCountdown();
			SetAttack(AttackType.None);
			break;

		case State.DieGround:
			currentStyle = MovementStyle.Death;
			timer = Time.time + groundDeathTime;
			inventory.StopLifeCountdown();
			SetAttack(AttackType.None);
			break;

		case State.DiePit:
			currentStyle = MovementStyle.Death;
			timer = Time.time + pitDeathTime;
			inventory.StopLifeCountdown();
			SetAttack(AttackType.None);
			break;
		default:
			Debug.LogError("Unknown player state reached!");
			break;
		}

		currentState = newState;

		Logger.Log("Changed state: "+newState+"  "+Time.time);
	}

	void SetAttack(AttackType newAttack) {
		// An equal attack returns early, so attackStartTime is not restarted.
		if (newAttack == currentAttack) {
			return;
		}

		// Deactivate the current attack
		shieldUpVolume.SetActive(false);
		swordVolume.SetActive(false);

		switch(newAttack) {

		case AttackType.None:
			currentSpeed = speed;
			speedMagnitude = speed.magnitude;
			break;

		// Shield and sword slow the knight through speedMagnitude only. All three cases reset
		// currentSpeed to speed, which cancels SpeedUp and SetSpeedMultiplier.
		case AttackType.ShieldUp:
			shieldUpVolume.SetActive(true);
			currentSpeed = speed;
			speedMagnitude = speed.magnitude * shieldSpeedMultiplier;
			break;

		case AttackType.Sword:
			swordVolume.SetActive(true);
			currentSpeed = speed;
			speedMagnitude = speed.magnitude * swordSpeedMultiplier;
			attackDuration = swordDuration;
			break;
		}

		currentAttack = newAttack;
		attackStartTime = Time.time;
	}

	void QueueAttack(AttackType attack) {
		queuedAttack = attack;
	}

	/// <summary>
	/// OrthoNormalize turns the velocity into a unit vector along the surface, and speedMagnitude
	/// sets the speed. On a slope the knight therefore keeps the same speed along the surface. For
	/// example, speed (5, 0, 0) on flat ground facing right gives (5, 0, 0).
	/// </summary>
	void RunOnGround() {
		movementDirection = transform.right;
		int groundMask = Constants.MakeLayerMask(Constants.Layers.SolidToPlayer, Constants.Layers.SolidToPlayerOnly, Constants.Layers.SolidToPlayerTriggerTouch);
		RaycastHit hitSurface;
		Vector3 movementVelocity = Vector3.Scale(currentSpeed, movementDirection);
		Vector3 movementForward = movementVelocity;
		movementForward.Normalize();

		Vector3 downDirection = -transform.up;

		if (FindGround(downDirection, out hitSurface, groundMask)) {

			Vector3 normal = hitSurface.normal;
			Vector3.OrthoNormalize(ref normal, ref movementVelocity);

			rigidbody.velocity = movementVelocity * speedMagnitude;
			// Any ground contact re-arms the double jump and clears the wall timer.
			touchingGround = true;
			lastGroundedTime = Time.time;
			doubleJumped = false;
			lastWallHitTime = 0f;
		} else {
			touchingGround = false;
		}
	}

	/// <summary>
	/// Turning 180° about up points transform.right away from the wall. Only z velocity is kept,
	/// and WallSlide starts only when the knight is in the air.
	/// </summary>
	void HitWall() {
		transform.RotateAround(transform.position, transform.up, 180f);
		lastWallHitTime = Time.time;
		workspaceVector = rigidbody.velocity;
		workspaceVector.x = 0f;
		workspaceVector.y = 0f;
		rigidbody.velocity = workspaceVector;
		if (!touchingGround) {
			SetState(State.WallSlide);
		}
	}

	/// <summary>
	/// Puts the centre one collider half-width from the hit point, on the knight's own side. With a
	/// wall at x = 10, the knight at 9.7 and a half-width of 0.5, the new x is 9.5.
	/// </summary>
	void SnapToWall(RaycastHit hitSurface) {
		workspaceVector = transform.position;
		float dir = Mathf.Sign(transform.position.x - hitSurface.point.x);
		workspaceVector.x = hitSurface.point.x + worldCollider.bounds.extents.x * dir;
		transform.position = workspaceVector;
	}

	void WatchForWalls() {
		RaycastHit hitSurface;
		Vector3 wallDirection = transform.right;
		if (FindWall(wallDirection, out hitSurface, wallSearchDistance)) {

			HitWall();
			SnapToWall(hitSurface);

			Debug.DrawLine(hitSurface.point, hitSurface.point + hitSurface.normal, Color.red);
		}
	}
	/// <summary>
	/// Places the centre half a collider height above the hit point.
	/// </summary>
	void SnapToGround(RaycastHit hitSurface) {
		float extents = worldCollider.bounds.extents.y;

		workspaceVector = transform.position;
		workspaceVector.y = hitSurface.point.y + extents;
		transform.position = workspaceVector;

	}
	/// <summary>
	/// Only vertical velocity is cleared on landing, so horizontal motion carries on.
	/// </summary>
	void WatchForLanding() {

		// Only search for ground... we're in the air.
		int groundMask = Constants.MakeLayerMask(Constants.Layers.SolidToPlayer, Constants.Layers.SolidToPlayerOnly, Constants.Layers.SolidToPlayerTriggerTouch);
		RaycastHit hitSurface;
		Vector3 downDirection = -transform.up;
		if (FindGround(downDirection, out hitSurface, groundMask)) {

			touchingGround = true;
			lastGroundedTime = Time.time;

			// Snap to the ground
			SnapToGround(hitSurface);

			// Clear our velocity
			workspaceVector = rigidbody.velocity;
			workspaceVector.y = 0f;
			rigidbody.velocity = workspaceVector;
		}
	}

	/// <summary>
	/// Only downward speed is limited. For example, a y velocity of -20 with maxFallSpeed 12
	/// becomes -12.
	/// </summary>
	void ClampFallingVelocity() {
		// Clamp our falling velocity
		if (rigidbody.velocity.y < 0f) {
			workspaceVector = rigidbody.velocity;
			if (currentStyle == MovementStyle.WallSlide) {
				workspaceVector.y = Mathf.Max(workspaceVector.y, -maxWallSlideSpeed);
			} else {
				workspaceVector.y = Mathf.Max(workspaceVector.y, -maxFallSpeed);
			}
			rigidbody.velocity = workspaceVector;
		}
	}

	void StateRunning() {
		RunOnGround();
		WatchForWalls();

		if (!touchingGround) {
			SetState(State.Fall);
		}
	}

	/// <summary>
	/// WatchForWalls may have switched the state to WallSlide, so the state is checked again. The
	/// threshold also catches a velocity of exactly zero at the top of the jump.
	/// </summary>
	void StateJump() {
		WatchForWalls();

		if (currentState == State.Jump) {
			// Switch over to free-falling when we start moving downwards
			if (rigidbody.velocity.y < 0.001f) {
				SetState(State.Fall);
			}
		}
	}

	void StateFall() {
		WatchForLanding();

		if (touchingGround) {
			RunOnGround();
			SetState(State.Running);
		} else {
			WatchForWalls();
			ClampFallingVelocity();
		}
	}

	/// <summary>
	/// During the stick time nothing else runs, not even the landing check.
	/// </summary>
	void StateWallSlide() {
		if (Time.time < timer + wallJumpStickTime) {
			rigidbody.velocity = Vector3.zero;
			return;
		}

		WatchForLanding();
		if (touchingGround) {
			RunOnGround();
			SetState(State.Running);
		} else {
			WatchForWalls();

			// Drag is above zero only while wallSlideDrag is positive, so the wall-behind check is
			// skipped when that drag is zero. After HitWall the wall lies behind the knight, so
			// the ray looks along -transform.right at 1.5 times the normal reach.
			if (rigidbody.drag > 0f) {
				// While wall sliding, check that the wall is still behind the player.
				// If it is gone, the player falls but keeps a brief window in which
				// a wall jump can still be activated.
				RaycastHit hitSurface;
				Vector3 wallDirection = transform.right;
				float wallSearchDistance = this.wallSearchDistance*1.5f;
				if (!FindWall(-wallDirection, out hitSurface, wallSearchDistance)) {
					lastWallHitTime = Time.time - wallJumpActivationWindow + wallJumpFromFallWindow;
					currentStyle = MovementStyle.Normal;
					Debug.DrawLine(transform.position, transform.position + -wallDirection * wallSearchDistance, Color.green);
					SetState(State.Fall);
				}
				else {
					lastWallHitTime = Time.time;
					SnapToWall(hitSurface);
					Debug.DrawLine(hitSurface.point, hitSurface.point + hitSurface.normal, Color.red);
				}
			}

			ClampFallingVelocity();
		}
	}

	void StateSlide() {
		if (!touchingGround) {
			WatchForLanding();
			WatchForWalls();

			// nothing above our head.
			lowCeiling = false;
		
			// Restarting the timer makes minSlideTime count from landing rather than from when the
			// slide began.
			if (touchingGround && currentState == State.Slide) {
				// Restart the slide time on landing
				timer = Time.time;
			}
		}

		if (touchingGround) {
			RunOnGround();
			WatchForWalls();

			if (Time.time - timer > minSlideTime) {
				// This mask adds RaycastOnly and BlockSlideOnly to the layers used for ground and
				// wall checks. Only surfaces facing nearly straight down count as a ceiling.
				int ceilingMask = Constants.MakeLayerMask(Constants.Layers.SolidToPlayer, Constants.Layers.SolidToPlayerOnly, Constants.Layers.SolidToPlayerTriggerTouch, Constants.Layers.RaycastOnly, Constants.Layers.BlockSlideOnly);
				Vector3 upDirection = transform.up;
				RaycastHit hitSurface;
				bool ceiling = false;
				if (Physics.Raycast(transform.position, upDirection, out hitSurface, slideCeilingSearchDistance, ceilingMask)) {
					// Only count surfaces facing down as a ceiling
					if (Vector3.Dot(upDirection, hitSurface.normal) < -0.9f) {
						ceiling = true;
					}
				}

				bool buttonStillDown = InputManager.Instance.GetPressed(Constants.ActionToKey(Constants.ActionKeyMap.Slide));

				// A ceiling keeps the knight sliding. With the key held and the ceiling gone,
				// lowCeiling clears. With the key released, the slide ends whenever no ceiling is
				// found.
				if (!lowCeiling && ceiling) {
					lowCeiling = true;
				}
				else if (lowCeiling && !ceiling && buttonStillDown) {
					lowCeiling = false;
				}
				else if (!buttonStillDown) {
					if (lowCeiling && !ceiling) {
						SetState(State.Running);
					}
					else if (!lowCeiling && !ceiling) {
						SetState(State.Running);
					}
				}
			}
		}
	}

	void StateDieAir() {
		touchingGround = false;
		// Only once the knight stops rising does it look for ground within half a collider height.
		// Switching to DieGround resets timer to groundDeathTime from now. If airDeathTime runs
		// out first, Die runs while the knight is still in the air.
		if (rigidbody.velocity.y < 0.001f) {
			int groundMask = Constants.MakeLayerMask(Constants.Layers.SolidToPlayer, Constants.Layers.SolidToPlayerOnly, Constants.Layers.SolidToPlayerTriggerTouch);
			RaycastHit hitSurface;
			Vector3 downDirection = -transform.up;
			if (FindGround(downDirection, out hitSurface, groundMask)) {

				if (transform.position.y - hitSurface.point.y <= worldCollider.bounds.extents.y) {
					touchingGround = true;
					lastGroundedTime = Time.time;
					
					// Snap to the ground
					SnapToGround(hitSurface);
					
					// Clear our velocity
					rigidbody.velocity = Vector3.zero;
					
					SetState(State.DieGround);
				}
			}
		}
		if (Time.time > timer) {
			Die();
		}
	}

	void StateDiePit() {
		// Turns gravity off and holds the knight still until pitDeathTime has passed.
		rigidbody.useGravity = false;
		rigidbody.velocity = Vector3.zero;
		if (Time.time > timer) {
			Die();
		}
	}

	void StateDieGround() {
		if (Time.time > timer) {
			Die();
		}
	}

	void UpdateState() {
		switch (currentState) {

		case State.Running:
			StateRunning();
			break;

		case State.Jump:
			StateJump();
			break;

		case State.Fall:
			StateFall();
			break;

		case State.Slide:
			StateSlide();
			break;

		case State.WallSlide:
			StateWallSlide();
			break;

		case State.DieAir:
			StateDieAir();
			break;

		case State.DieGround:
			StateDieGround();
			break;
			
		case State.DiePit:
			StateDiePit();
			break;
		}
	}

	/// <summary>
	/// The shield stays up for at least shieldDuration and then for as long as the key is held. The
	/// sword ends after attackDuration whatever the input.
	/// </summary>
	void UpdateAttack() {
		InputManager input = InputManager.Instance;

		switch(currentAttack) {

		case AttackType.ShieldUp:
			if (!input.GetPressed(Constants.ActionToKey(Constants.ActionKeyMap.ShieldUp)) && Time.time - attackStartTime > shieldDuration) {
				SetAttack(AttackType.None);
			}
			break;

		case AttackType.Sword:
			if (attackStartTime + attackDuration < Time.time) {
				SetAttack(AttackType.None);
			}
			break;
		}
	}

	/// <summary>
	/// Casts two rays and accepts only surfaces whose normal points back against down with a dot
	/// product below -0.5, which means within 60° of level. When both rays qualify, the higher hit
	/// point wins. On failure hitSurface holds the back ray's result, which may be empty.
	/// </summary>
	bool FindGround(Vector3 downDirection, out RaycastHit hitSurface, int layerMask) {
		RaycastHit backHitSurface;

		Vector3 backGroundCheck = transform.position + transform.right * backOffset;
		bool backFound = Physics.Raycast(backGroundCheck, downDirection, out backHitSurface, groundSearchDistance, layerMask);
		Debug.DrawLine(backGroundCheck, backGroundCheck + downDirection * groundSearchDistance, backFound ? Color.red : Color.blue);

		RaycastHit frontHitSurface;

		Vector3 frontGroundCheck = transform.position + transform.right * frontOffset;
		bool frontFound = Physics.Raycast(frontGroundCheck, downDirection, out frontHitSurface, groundSearchDistance, layerMask);
		Debug.DrawLine(frontGroundCheck, frontGroundCheck + downDirection * groundSearchDistance, frontFound ? Color.red : Color.blue);

		bool result = false;
		hitSurface = backHitSurface;

		float backDot = Vector3.Dot(backHitSurface.normal, downDirection);
		float frontDot = Vector3.Dot(frontHitSurface.normal, downDirection);

		if (backFound && frontFound && backDot < -0.5f && frontDot < -0.5f) {
			if (frontHitSurface.point.y > backHitSurface.point.y) {
				hitSurface = frontHitSurface;
			} else {
				hitSurface = backHitSurface;
			}
			result = true;
		} else if (backFound && backDot < -0.5f) {
			result = true;
			hitSurface = backHitSurface;
		} else if (frontFound && frontDot < -0.5f) {
			result = true;
			hitSurface = frontHitSurface;
		} else {
			result = false;
		}

		return result;
	}

	/// <summary>
	/// Casts an upper ray first and then a lower one, each wallMinimumSize/2 from the collider
	/// centre. A hit counts only if its normal faces back along the ray with a dot product below
	/// -0.9, which means within about 26°.
	/// </summary>
	bool FindWall(Vector3 direction, out RaycastHit hitSurface, float distance) {
		bool found = false;
		int wallMask = Constants.MakeLayerMask(Constants.Layers.SolidToPlayer, Constants.Layers.SolidToPlayerOnly, Constants.Layers.SolidToPlayerTriggerTouch);

		workspaceVector = worldCollider.transform.position;
		workspaceVector.y += wallMinimumSize / 2f;
		if (Physics.Raycast(workspaceVector, direction, out hitSurface, distance, wallMask)) {

			found = Vector3.Dot(direction, hitSurface.normal) < -0.9f;
		}

		if (!found) {
			workspaceVector = worldCollider.transform.position;
			workspaceVector.y -= wallMinimumSize / 2f;
			if (Physics.Raycast(workspaceVector, direction, out hitSurface, distance, wallMask)) {
				
				found = Vector3.Dot(direction, hitSurface.normal) < -0.9f;
			}
		}

		return found;
	}

	/// <summary>
	/// Copies only the transform and the capsule shape. The destination keeps its own enabled state
	/// and other settings.
	/// </summary>
	void CopyCollider(CapsuleCollider source, CapsuleCollider dest) {
		dest.transform.position = source.transform.position;
		dest.transform.rotation = source.transform.rotation;
		dest.transform.localScale = source.transform.localScale;
		dest.center = source.center;
		dest.height = source.height;
		dest.direction = source.direction;
		dest.radius = source.radius;
	}
}
