// The gameplay scenes (6..57, Autoplay 38 among them): one small course for every index. Along x: water, the
// start, coins, a wind-up key, the gear up high, a pit, a step, a slope up to a platform with a low ceiling, an
// enemy, a gate and a wall. The HUD, Game Flow Controller and Level End join through AddCourseHud.
using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		/// <summary>
		/// Registers one scene for each index from Level1_1 through Nightmare_1 + 3 inclusive, and
		/// every one uses the same BuildCourse. Every course index, the autoplay one included,
		/// therefore builds the identical layout, and only the name from CourseName differs.
		/// </summary>
		static partial void RegisterCourse () {
			for (int index = (int)GameProgression.Levels.Level1_1; index <= (int)GameProgression.Levels.Nightmare_1 + 3; index++) {
				EngineHost.RegisterScene(index, CourseName(index), BuildCourse);
			}
		}

		/// <summary>
		/// Partial method declaration whose body is in CourseHudScene.cs. BuildCourse calls it
		/// last, once the gate and the knight exist, because that body looks up "Gate" by name to
		/// place the Level End, and the HUD finds the knight by tag.
		/// </summary>
		static partial void AddCourseHud ();

		/// <summary>"Level1_1" .. "Level4_12", "Level_Autoplay" and "Nightmare_1" .. "Nightmare_4".</summary>
		static string CourseName (int index) {
			// Offset from the first course. For example, with LEVELS_PER_WORLD of 12, flat 13
			// gives world 13 / 12 + 1 = 2 and level 13 % 12 + 1 = 2, so "Level2_2".
			int flat = index - (int)GameProgression.Levels.Level1_1;
			// The autoplay index is tested before the level formula, so it never gets a LevelX_Y
			// name even though flat is computed for it.
			if (index == (int)GameProgression.Levels.Level_Autoplay) return "Level_Autoplay";
			// Every index from Nightmare_1 upward is numbered from 1, so Nightmare_1 + 3 becomes
			// "Nightmare_4".
			if (index >= (int)GameProgression.Levels.Nightmare_1) return "Nightmare_" + (index - (int)GameProgression.Levels.Nightmare_1 + 1);
			return "Level" + (flat / GameProgression.LEVELS_PER_WORLD + 1) + "_" + (flat % GameProgression.LEVELS_PER_WORLD + 1);
		}

		/// <summary>A subclass of the start object that only hands on the HUD's material and feeds input, for a run started on another scene than 0.</summary>
		class CourseInput : Startup {
			/// <summary>
			/// AddInput fills hudMaterials right after AddComponent, and Unity runs Start later
			/// than that. SetupHUD therefore receives the one-element array.
			/// </summary>
			void Start () { PlatformTools.Instance.SetupHUD(hudMaterials); }
		}

		/// <summary>What a pickup does once the knight took it (HitObject passes HitComplete up to it): log and vanish.</summary>
		class CoursePickup : MonoBehaviour {
			/// <summary>
			/// Only a true flag removes the pickup; a false one leaves it active. Deactivating the
			/// object also keeps its trigger from firing again.
			/// </summary>
			void HitComplete (bool taken) {
				if (taken) {
					Debug.Log("Picked up " + name);
					gameObject.SetActive(false);
				}
			}
		}

		/// <summary>The input feed of a scene started directly, unless a start object is there.</summary>
		public static void AddInput () {
			// FindObjectOfType also matches subclasses, so an existing CourseInput counts as a
			// start object and a second build in the same scene adds no duplicate.
			if (Object.FindObjectOfType(typeof(Startup)) == null) new GameObject("Course Input").AddComponent<CourseInput>().hudMaterials = new[] { hudMaterial };
		}

		public static void BuildCourse () {
			AddInput();
			// Checked by name so that a director already in the scene is reused; MenuAudioDirector
			// builds one without this check.
			if (GameObject.Find("Audio Director") == null) {
				GameObject director = new GameObject("Audio Director");
				AudioChannelBank bank = director.AddComponent<AudioChannelBank>();
				bank.channelCount = 8;
				director.AddComponent<AudioDirector>().audioBank = bank;
			}
			// Only the solid geometry goes on this layer; the CourseHit triggers stay on layer 0.
			int solid = (int)Constants.Layers.SolidToPlayer;
			// Extents are centre ± half size: Ground spans x -10..20 with its top at y 0, and
			// Ground Beyond Pit spans 26..45. That leaves a 6-wide gap at x 20..26, which the Pit
			// triggers fill.
			CourseBox("Ground", new Vector3(5f, -1f, 0f), new Vector3(30f, 2f, 4f), solid, 0f);
			CourseBox("Ground Beyond Pit", new Vector3(35.5f, -1f, 0f), new Vector3(19f, 2f, 4f), solid, 0f);
			// The Step covers x 30..34 and stands 0.3 above the ground top.
			CourseBox("Step", new Vector3(32f, 0.15f, 0f), new Vector3(4f, 0.3f, 4f), solid, 0f);
			// Rise 2 over run 5; the box length sqrt(29) is that hypotenuse, since 5² + 2² = 29.
			float slope = Mathf.Atan2(2f, 5f);
			// The centre is the midpoint (42.5, 1) of the line from (40, 0) to (45, 2), moved half
			// the box's 1-unit thickness against the rotated up vector (-sin, cos). The top face
			// therefore runs from the ground top at x 40 to the platform top at x 45.
			CourseBox("Slope", new Vector3(42.5f + 0.5f * Mathf.Sin(slope), 1f - 0.5f * Mathf.Cos(slope), 0f), new Vector3(Mathf.Sqrt(29f), 1f, 4f), solid, slope * Mathf.Rad2Deg);
			// The Platform spans x 45..80 with its top at y 2.
			CourseBox("Platform", new Vector3(62.5f, 1f, 0f), new Vector3(35f, 2f, 4f), solid, 0f);
			// The ceiling's underside is at 4.35 - 0.65 = 3.7, leaving a 1.7-unit gap above the
			// platform top over x 50..54.
			CourseBox("Low Ceiling", new Vector3(52f, 4.35f, 0f), new Vector3(4f, 1.3f, 4f), solid, 0f);
			// The Wall spans x 72..73 and y 2..12, standing on the platform.
			CourseBox("Wall", new Vector3(72.5f, 7f, 0f), new Vector3(1f, 10f, 4f), solid, 0f);
			// The Water spans x -16..-10, just left of where the ground begins.
			CourseHit("Water", new Vector3(-13f, -2.5f, 0f), new Vector3(6f, 3f, 4f), HitRecord.HitType.Water);
			// The camera stop covers the pit gap at ground level (y -2..0), above the Pit trigger
			// at y -7..-5, so a falling knight reaches it first.
			CourseHit("Pit Camera Stop", new Vector3(23f, -1f, 0f), new Vector3(6f, 2f, 4f), HitRecord.HitType.DisconnectCamera);
			CourseHit("Pit", new Vector3(23f, -6f, 0f), new Vector3(6f, 2f, 4f), HitRecord.HitType.Pit);
			for (int i = 0; i < 3; i++) {
				// Component.tag sets the tag of the coin's GameObject. The coins sit at x 3, 4.5
				// and 6, one unit up.
				CourseHit("Coin" + i, new Vector3(3f + 1.5f * i, 1f, 0f), new Vector3(0.6f, 0.6f, 1f), HitRecord.HitType.Coin).AddComponent<CoursePickup>().tag = "Coin";
			}
			CourseHit("Wind-up Key", new Vector3(9f, 1f, 0f), new Vector3(0.6f, 0.6f, 1f), HitRecord.HitType.WindUpKey).AddComponent<CoursePickup>();
			// At y 4.5 the gear sits far above the ground top at 0.
			CourseHit("Secret Gear", new Vector3(16f, 4.5f, 0f), new Vector3(1f, 1f, 1f), HitRecord.HitType.Gear).AddComponent<CoursePickup>();
			// The Enemy spans y 2..4, standing on the platform top.
			CourseHit("Enemy", new Vector3(58f, 3f, 0f), new Vector3(1f, 2f, 1f), HitRecord.HitType.Enemy);
			// The gate stands at x 64 on the platform top, past the enemy and before the wall at
			// 72.
			CourseGate(new Vector3(64f, 2f, 0f));
			// The knight starts at x 0, one unit above the ground top.
			GameObject knight = CourseKnight(new Vector3(0f, 1f, 0f));
			GameObject camera = new GameObject("Main Camera");
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>();
			camera.AddComponent<FollowCameraScript>().FollowTarget = knight.transform;
			// The offset is read from the FollowCameraScript just added, so the camera starts
			// already framed on the knight.
			camera.transform.position = knight.transform.position + camera.GetComponent<FollowCameraScript>().offset;
			AddCourseHud();
		}

		/// <summary>
		/// Builds a box with a collider but no mesh or renderer. Size is local, so the z rotation
		/// in degrees tilts the whole box, as the Slope needs.
		/// </summary>
		internal static GameObject CourseBox (string name, Vector3 center, Vector3 size, int layer, float angle) {
			GameObject box = new GameObject(name);
			box.layer = layer;
			box.transform.position = center;
			box.transform.rotation = Quaternion.Euler(0f, 0f, angle);
			box.AddComponent<BoxCollider>().size = size;
			return box;
		}

		/// <summary>A trigger whose HitObject sends its hit to whatever enters it.</summary>
		internal static GameObject CourseHit (string name, Vector3 center, Vector3 size, HitRecord.HitType type) {
			// Layer 0 and no rotation. The box is then made a trigger, so it reports overlaps
			// without blocking.
			GameObject box = CourseBox(name, center, size, 0, 0f);
			box.collider.isTrigger = true;
			box.AddComponent<HitObject>().hitType = type;
			return box;
		}

		static void CourseGate (Vector3 position) {
			GameObject gate = new GameObject("Gate");
			gate.transform.position = position;
			Animation animator = gate.AddComponent<Animation>();
			// Each name passed to AddClip matches its clip's own name, and wobbleAnimationName
			// below must name one of these clips.
			animator.AddClip(AnimationClipOf("open", 0.5f), "open");
			animator.AddClip(AnimationClipOf("close", 0.5f), "close");
			animator.AddClip(AnimationClipOf("wobble", 0.4f), "wobble");
			AudioSource source = gate.AddComponent<AudioSource>();
			source.playOnAwake = false;
			// Created at a world position, then parented. Assigning Transform.parent keeps the
			// world position, so the collision stays at y 2..10 above the gate's base.
			GameObject collision = CourseBox("Gate Collision", position + new Vector3(0f, 4f, 0f), new Vector3(0.5f, 8f, 4f), (int)Constants.Layers.SolidToPlayer, 0f);
			collision.transform.parent = gate.transform;
			GateControl control = gate.AddComponent<GateControl>();
			control.initialState = GateControl.State.Closed;
			control.animator = animator;
			control.collision = collision;
			control.wobbleAnimationName = "wobble";
			control.wobbleDistance = 4f;
			control.wobbleHeightTolerance = 2f;
			control.onOpenParticles = Node("Open Particles", gate.transform, Vector3.zero).gameObject.AddComponent<ParticleEmitter>();
			control.onCloseParticles = Node("Close Particles", gate.transform, Vector3.zero).gameObject.AddComponent<ParticleEmitter>();
			// Both emitters start with emission off.
			control.onOpenParticles.emit = control.onCloseParticles.emit = false;
			control.openSound = Clip("gate open", 0.6f);
			control.closeSound = Clip("gate close", 0.6f);
		}

		/// <summary>
		/// The knight: rigidbody, world collider and its normal/slide templates, shield and sword volumes, a
		/// skeleton with the four default parts under their attach points, the key, animation clips with sounds.
		/// </summary>
		internal static GameObject CourseKnight (Vector3 position) {
			GameObject knight = new GameObject("Player");
			knight.tag = "Player";
			knight.transform.position = position;
			knight.AddComponent<Rigidbody>();
			CapsuleCollider world = knight.AddComponent<CapsuleCollider>();
			// The world collider sits on the knight itself. The normal and slide colliders are on
			// child nodes at the origin and are handed to KnightMotion below.
			CapsuleCollider normal = Node("Normal Collider", knight.transform, Vector3.zero).gameObject.AddComponent<CapsuleCollider>();
			CapsuleCollider slide = Node("Slide Collider", knight.transform, Vector3.zero).gameObject.AddComponent<CapsuleCollider>();
			slide.height = 1f;
			// Height 1 centred at -0.5 spans local y -1..0, the lower half of a height-2 capsule
			// centred on the origin.
			slide.center = new Vector3(0f, -0.5f, 0f);
			Transform skeleton = Node("Skeleton", knight.transform, Vector3.zero);
			// Hips goes under Skeleton and Spine 0.3 above it. The names Head, Spine, Hand_R and
			// Hand_L are the ones CourseItem uses for an item's bone.
			Transform spine = Node("Spine", Node("Hips", skeleton, Vector3.zero), new Vector3(0f, 0.3f, 0f));
			Transform head = Node("Head", spine, new Vector3(0f, 0.5f, 0f));
			Transform handRight = Node("Hand_R", spine, new Vector3(0.4f, 0f, -0.2f));
			// The two hands differ only in z, at ±0.2.
			Transform handLeft = Node("Hand_L", spine, new Vector3(0.4f, 0f, 0.2f));

			KnightMotion motion = knight.AddComponent<KnightMotion>();
			motion.speed = new Vector3(6f, 0f, 0f);
			motion.wallMinimumSize = 1f;
			motion.jumpForce = new Vector3(0f, 10f, 0f);
			motion.doubleJumpForce = new Vector3(0f, 8f, 0f);
			motion.wallJumpForce = new Vector3(6f, 10f, 0f);
			motion.wallJumpStickTime = 0.1f;
			motion.shieldUpVolume = CourseVolume("Shield Volume", knight.transform, new Vector3(0.6f, 0f, 0f));
			motion.swordVolume = CourseVolume("Sword Volume", knight.transform, new Vector3(1f, 0f, 0f));
			motion.normalCollider = normal;
			motion.slideCollider = slide;
			motion.worldCollider = world;
			motion.shieldDuration = 0.5f;
			motion.swordDuration = 0.5f;
			motion.wallJumpFromFallWindow = 0.1f;
			motion.wallSlideDrag = 3f;
			motion.maxFallSpeed = 15f;
			motion.maxWallSlideSpeed = 3f;
			motion.minSlideTime = 0.5f;
			motion.groundDeathTime = 1f;
			motion.airDeathTime = 2f;
			motion.knockbackVelocity = new Vector3(-4f, 6f, 0f);
			motion.pitDeathTime = 1f;

			KnightInventory inventory = knight.AddComponent<KnightInventory>();
			inventory.defaultHead = Node("Default Head", head, Vector3.zero).gameObject;
			inventory.defaultBody = Node("Default Body", spine, Vector3.zero).gameObject;
			inventory.defaultWeapon = Node("Default Sword", handRight, Vector3.zero).gameObject;
			inventory.defaultShield = Node("Default Shield", handLeft, Vector3.zero).gameObject;
			inventory.skeletonRoot = skeleton;
			inventory.previewMaterial = new Material(Shader.Find("Preview"));
			// An id that Resources.Load already finds is left alone; otherwise a blank item from
			// CourseItem is registered under that id.
			foreach (string id in new string[] { "helm_feathered", "helm_knightmare", "body_knightmare", "weapon_wooden_sword", "weapon_knightmare", "shield_wooden", "shield_knightmare" }) {
				if (Resources.Load(id) == null) EngineHost.AddResource(id, CourseItem(id));
			}

			// This mixer is handed to KnightAnimation through audioMixer below.
			AudioMixer mixer = knight.AddComponent<AudioMixer>();
			KnightAnimation animation = knight.AddComponent<KnightAnimation>();
			animation.knightAnim = knight.AddComponent<Animation>();
			animation.key = Node("Key", spine, new Vector3(-0.4f, 0f, 0f));
			animation.mainCollider = world;
			animation.blinkFrequency = 3f;
			animation.blinkVariance = 1f;
			animation.gearEffect = Node("Gear Effect", knight.transform, Vector3.zero).gameObject.AddComponent<ParticleEmitter>();
			animation.wallSlideEffect = Node("Wall Slide Effect", knight.transform, Vector3.zero).gameObject.AddComponent<ParticleEmitter>();
			animation.groundPoofEffect = Node("Ground Poof", knight.transform, Vector3.zero).gameObject.AddComponent<ParticleEmitter>();
			animation.keyUnwindSpeed = 90f;
			animation.keyWindSpeed = -360f;
			animation.keyWindPauseTime = 0.1f;
			animation.keyWindTime = 0.2f;
			animation.keyWindCyclesPerKeyPowerup = 3;
			animation.keyWindCyclesPerAction = 1;
			animation.hardLandingVelocity = -12f;
			animation.overlayFadeOutTime = 0.2f;
			animation.audioMixer = mixer;
			animation.specialHitSound = Clip("hit", 0.5f);
			animation.hitSoundDelay = 0.3f;
			animation.jumpSoundFrequency = 1f;
			animation.waterDeathSound = Clip("splash", 1f);
			animation.pitDeathSound = Clip("pit", 1f);
			animation.pitDeathFallSound = Clip("falling", 1f);
			animation.collectKeySound = Clip("key", 0.5f);
			animation.smallWindupSound = Clip("windup", 0.3f);
			animation.footstepSounds = new AudioClip[] { Clip("step1", 0.3f), Clip("step2", 0.3f) };
			animation.footstepDelay = 0.1f;
			animation.jumpGrunts = new AudioClip[] { Clip("grunt", 0.4f) };
			// Entries 8 and 9 are picked by position below (wallSlide and knockback). Inserting or
			// moving entries ahead of them changes which ones lose autoPlaySound.
			animation.animations = new KnightAnimation.AnimationData[] {
				CourseAnimation("idle", 1f, KnightAnimation.Layer.Base, true, null, false),
				CourseAnimation("run", 0.6f, KnightAnimation.Layer.Base, true, null, false),
				CourseAnimation("jump", 0.4f, KnightAnimation.Layer.Base, false, null, false),
				CourseAnimation("doubleJump", 0.4f, KnightAnimation.Layer.Base, false, null, false),
				CourseAnimation("airUp", 0.5f, KnightAnimation.Layer.Base, true, null, false),
				CourseAnimation("airDown", 0.5f, KnightAnimation.Layer.Base, true, null, false),
				CourseAnimation("slide", 0.5f, KnightAnimation.Layer.Base, true, Clip("slide loop", 1f), true),
				CourseAnimation("airSlide", 0.5f, KnightAnimation.Layer.Base, true, null, false),
				CourseAnimation("wallSlide", 0.5f, KnightAnimation.Layer.Base, true, Clip("wall slide loop", 1f), true),
				CourseAnimation("knockback", 0.6f, KnightAnimation.Layer.Base, false, Clip("knockback", 0.5f), false),
				CourseAnimation("knockdown", 0.6f, KnightAnimation.Layer.Base, false, null, false),
				CourseAnimation("victory", 1.5f, KnightAnimation.Layer.Base, false, null, false),
				CourseAnimation("landSoft", 0.3f, KnightAnimation.Layer.Overlay, false, null, false),
				CourseAnimation("landHard", 0.5f, KnightAnimation.Layer.Overlay, false, Clip("land", 0.3f), false),
				CourseAnimation("blink", 0.2f, KnightAnimation.Layer.Overlay, false, null, false),
				CourseAnimation("shieldUp", 0.3f, KnightAnimation.Layer.Attack, false, Clip("shield", 0.3f), false),
				CourseAnimation("shieldUpFlipped", 0.3f, KnightAnimation.Layer.Attack, false, Clip("shield", 0.3f), false),
				CourseAnimation("sword", 0.5f, KnightAnimation.Layer.Attack, false, Clip("swish", 0.3f), false),
			};
			// The wall-slide and knockback sounds start from the animation's own logic, not with their clips.
			animation.animations[8].autoPlaySound = false;
			animation.animations[9].autoPlaySound = false;
			return knight;
		}

		/// <summary>An inactive trigger in front of the knight (KnightMotion shows it during its attack).</summary>
		static GameObject CourseVolume (string name, Transform knight, Vector3 localPosition) {
			// The local position puts the volume ahead of the knight along x: 0.6 for the shield,
			// 1 for the sword.
			GameObject volume = Node(name, knight, localPosition).gameObject;
			volume.AddComponent<BoxCollider>().isTrigger = true;
			// Scaled to twice as tall as it is wide and deep.
			volume.transform.localScale = new Vector3(1f, 2f, 1f);
			return volume;
		}

		static KnightAnimation.AnimationData CourseAnimation (string name, float length, KnightAnimation.Layer layer, bool loops, AudioClip sound, bool soundLoops) {
			KnightAnimation.AnimationData data = new KnightAnimation.AnimationData();
			data.animation = AnimationClipOf(name, length);
			// Set on the clip itself: Loop for looping entries, Once otherwise.
			data.animation.wrapMode = loops ? WrapMode.Loop : WrapMode.Once;
			data.layer = layer;
			// An empty array rather than null, since no entry here blends partial roots.
			data.partialBlendingRoots = new Transform[0];
			data.sound = sound;
			data.soundLoops = soundLoops;
			return data;
		}

		/// <summary>A blank item prefab: a skinned mesh bound to its own copy of the knight's bone for the item's place.</summary>
		static GameObject CourseItem (string id) {
			// MakeAsset runs on the root before any children are added.
			GameObject prefab = new GameObject(id);
			EngineHost.MakeAsset(prefab);
			// The prefix chooses the bone, and any id not starting with helm_, body_ or weapon_
			// falls to Hand_L. For example, "shield_wooden" binds to Hand_L and
			// "weapon_knightmare" to Hand_R.
			string bone = id.StartsWith("helm_") ? "Head" : id.StartsWith("body_") ? "Spine" : id.StartsWith("weapon_") ? "Hand_R" : "Hand_L";
			SkinnedMeshRenderer mesh = Node(id + " mesh", prefab.transform, Vector3.zero).gameObject.AddComponent<SkinnedMeshRenderer>();
			// The bone is a new child of the prefab with the same name as the knight's node, not
			// the knight's own transform.
			mesh.bones = new Transform[] { Node(bone, prefab.transform, Vector3.zero) };
			mesh.sharedMaterial = new Material(Shader.Find("Diffuse"));
			return prefab;
		}
	}
}
