// The flow's part of the scenes. Scene 0 gets the TransitionCamera, the Music Controller and the UI Sound Player (each
// keeps itself across loads). Every course gets the HUD (22 sprites in HudSpriteIndex order, tints, wind-down mesh,
// gear spiral, on-screen buttons), the Game Flow Controller, the Level End past the course and a GUI camera.
using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		/// <summary>Each HUD sprite's place (screen fractions), size (share of the screen diagonal), TV-aware flag, frame count and on-screen button key (none: -1).</summary>
		static readonly float[,] hudLayout = {
			{ 0.50f, 0.30f, 0.08f, 0, 1, (int)InputManager.KeyType.Menu2 },   // Restart
			{ 0.08f, 0.10f, 0.10f, 1, 1, (int)InputManager.KeyType.Up },      // ShieldButton
			{ 0.08f, 0.10f, 0.10f, 1, 1, -1 },                                // ShieldButtonSelected
			{ 0.22f, 0.10f, 0.10f, 1, 1, (int)InputManager.KeyType.Down },    // SlideButton
			{ 0.22f, 0.10f, 0.10f, 1, 1, -1 },                                // SlideButtonSelected
			{ 0.92f, 0.10f, 0.10f, 1, 1, (int)InputManager.KeyType.Button1 }, // JumpButton
			{ 0.92f, 0.10f, 0.10f, 1, 1, -1 },                                // JumpButtonSelected
			{ 0.78f, 0.10f, 0.10f, 1, 1, (int)InputManager.KeyType.Button2 }, // AttackButton
			{ 0.78f, 0.10f, 0.10f, 1, 1, -1 },                                // AttackButtonSelected
			{ 0.94f, 0.90f, 0.06f, 1, 3, (int)InputManager.KeyType.Pause },   // PauseButton
			{ 0.50f, 0.55f, 0.10f, 0, 1, (int)InputManager.KeyType.Pause },   // PauseIcon
			{ 0.30f, 0.30f, 0.08f, 0, 1, (int)InputManager.KeyType.Menu1 },   // LevelSelect
			{ 0.70f, 0.30f, 0.08f, 0, 1, -1 },                                // Upgrade
			{ 0.12f, 0.90f, 0.03f, 1, 1, -1 },                                // ExclamationPoint
			{ 0.70f, 0.30f, 0.08f, 0, 1, (int)InputManager.KeyType.Back },    // NextLevel
			{ 0.50f, 0.75f, 0.06f, 0, 2, -1 },                                // Sound
			{ 0.30f, 0.30f, 0.09f, 0, 1, -1 },                                // LevelSelectGlow
			{ 0.70f, 0.30f, 0.09f, 0, 1, -1 },                                // NextLevelGlow
			{ 0.70f, 0.30f, 0.09f, 0, 1, -1 },                                // UpgradeGlow
			{ 0.50f, 0.55f, 0.11f, 0, 1, -1 },                                // PauseGlow
			{ 0.50f, 0.30f, 0.09f, 0, 1, -1 },                                // RestartGlow
			{ 0.50f, 0.75f, 0.07f, 0, 1, -1 },                                // SoundGlow
		};

		static partial void AddStartupObjectsForFlow () {
			AddFlowObjects(false);
		}

		/// <summary>The objects kept across loads. The game opens behind a closed iris; a run started on a course opens it at once.</summary>
		static void AddFlowObjects (bool irisOpen) {
			GameObject transition = new GameObject("TransitionCamera");
			Camera transitionCamera = transition.AddComponent<Camera>();
			transitionCamera.orthographic = true;
			transitionCamera.depth = 10f;
			CameraTransitionController controller = transition.AddComponent<CameraTransitionController>();
			controller.openScale = 2f;
			controller.irisDuration = 0.5f;
			controller.iris = Node("Iris", transition.transform, new Vector3(0f, 0f, 1f));
			controller.iris.localScale = Vector3.one * (irisOpen ? controller.openScale : 0f);
			controller.iris.gameObject.SetActive(!irisOpen);
			controller.playButton = Node("Play Button", transition.transform, new Vector3(0f, 0f, 1f)).gameObject;
			controller.playButton.SetActive(false);

			GameObject music = new GameObject("Music Controller");
			music.AddComponent<AudioSource>();
			MusicController musicController = music.AddComponent<MusicController>();
			musicController.titleMusic = Clip("title music", 60f);
			musicController.menuMusic = Clip("menu music", 60f);
			musicController.worldMusic = new AudioClip[GameProgression.WORLD_COUNT];
			for (int world = 0; world < GameProgression.WORLD_COUNT; world++) {
				musicController.worldMusic[world] = Clip("world " + (world + 1) + " music", 90f);
			}
			musicController.victoryMusic = Clip("victory music", 4f);

			UISoundPlayer sounds = new GameObject("UI Sound Player").AddComponent<UISoundPlayer>();
			sounds.confirmSound = Clip("confirm", 0.2f);
			sounds.cancelSound = Clip("cancel", 0.2f);
		}

		/// <summary>Called at the end of the course builder, once the knight is there (the HUD finds it by tag on Awake).</summary>
		static partial void AddCourseHud () {
			if (GameObject.Find("TransitionCamera") == null) AddFlowObjects(true);

			GameObject flow = new GameObject("Game Flow Controller");
			flow.tag = "GameFlowController";
			flow.AddComponent<GameFlowController>();

			GameObject guiCamera = new GameObject("GUI Camera");
			guiCamera.transform.position = new Vector3(0f, 0f, -10f);
			guiCamera.AddComponent<Camera>().orthographic = true;
			guiCamera.AddComponent<GuiCamera>();

			AddHud();

			// The course ends at the gate, where the knight turns back: the Level End stands just before it.
			GameObject levelEnd = new GameObject("Level End");
			levelEnd.transform.position = GameObject.Find("Gate").transform.position + new Vector3(-3f, 1.5f, 0f);
			BoxCollider trigger = levelEnd.AddComponent<BoxCollider>();
			trigger.isTrigger = true;
			trigger.size = new Vector3(2f, 4f, 4f);
			LevelEnd end = levelEnd.AddComponent<LevelEnd>();
			end.victoryAnimationDelay = 1.5f;
			end.endParticles = Node("End Particles", levelEnd.transform, Vector3.zero).gameObject.AddComponent<ParticleEmitter>();
		}

		static void AddHud () {
			GameObject root = new GameObject("HUD");
			HUD hud = root.AddComponent<HUD>();
			hud.spriteMan = root.AddComponent<SpriteManager>();
			root.AddComponent<MeshRenderer>().sharedMaterial = hudMaterial;   // the sprites' quads draw with the HUD's image material
			hud.sprites = new SpriteDefinition[hudLayout.GetLength(0)];
			for (int i = 0; i < hud.sprites.Length; i++) {
				string name = ((HUD.HudSpriteIndex)i).ToString();
				Transform place = Node(name, root.transform, new Vector3(hudLayout[i, 0], hudLayout[i, 1], 0f));
				place.tag = hudLayout[i, 3] > 0 ? "GUIRelativePositionTVAware" : "GUIRelativePosition";
				Transform face = Node(name + " Face", place, Vector3.zero);
				face.tag = "GUIRelativeSize";
				face.localScale = Vector3.one * hudLayout[i, 2];
				SpriteDefinition sprite = new SpriteDefinition();
				sprite.position = face.gameObject;
				sprite.frameCount = (int)hudLayout[i, 4];
				sprite.uvDimensions = new Vector2(1f / 4f, 1f / hud.sprites.Length);
				sprite.lowerLeftUV = new Vector2(0f, i * sprite.uvDimensions.y);
				hud.sprites[i] = sprite;
				if (hudLayout[i, 5] >= 0) {
					GUIButton button = face.gameObject.AddComponent<GUIButton>();
					button.key = (InputManager.KeyType)(int)hudLayout[i, 5];
					button.hud = hud;
					button.sprite = (HUD.HudSpriteIndex)i;
				}
			}

			Transform gear = Node("Gear", root.transform, new Vector3(0.06f, 0.9f, 0f));
			gear.tag = "GUIRelativePositionTVAware";
			hud.gearSpiral = Node("Gear Spiral", gear, Vector3.zero);
			hud.gearSpiral.tag = "GUIRelativeSize";
			hud.gearSpiral.localScale = Vector3.one * 0.08f;
			hud.gearSpiral.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("HUD/Gear Spiral"));
			hud.gearSpiralRotationSpeed = 90f;
			hud.showExclamationPointCutoff = 0.3f;
			hud.exclamationPointBlinkSpeed = 0.25f;

			hud.whiteTint = ScreenQuad("White Tint", root.transform);
			hud.grayTint = ScreenQuad("Gray Tint", root.transform);
			hud.windDownMesh = ScreenQuad("Wind Down Mesh", root.transform);
		}

		/// <summary>A quad over the whole screen (a placeholder mesh with its own material).</summary>
		static GameObject ScreenQuad (string name, Transform parent) {
			Transform quad = Node(name, parent, new Vector3(0.5f, 0.5f, 1f));
			quad.tag = "GUIRelativePosition";
			quad.gameObject.AddComponent<MeshFilter>();
			quad.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("HUD/" + name));
			return quad.gameObject;
		}
	}
}
