// The menu scenes: 1 Title (the intro), 2 LevelSelect (four books of level tiles), 3 Store and 4 Cards (empty),
// 5 Achievements (three rows of achievements). Placeholder art: plain objects, empty clips with lengths.
using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		/// <summary>Distance between two closed books; book i stands at x = i * BookDistance.</summary>
		public const float BookDistance = 10f;
		/// <summary>The achievement ids by row (AchievementUnlocker's ids); the last three are hidden ones.</summary>
		public static readonly string[][] AchievementRows = {
			new[] { "too_easy", "booked1", "booked2", "booked3", "booked4" },
			new[] { "what_a_knightmare", "elite_knighthood", "decked_out", "hard_headed", "too_hard" },
			new[] { "carded", "passing_grades", "short_changed", "chicken", "davy_jones_locker", "trolled" },
		};
		/// <summary>
		/// Checked with Array.IndexOf when the achievement art is built, so an id listed here and
		/// in AchievementRows goes into both achievementObjects and hiddenAchievements.
		/// </summary>
		static readonly string[] hiddenAchievements = { "chicken", "davy_jones_locker", "trolled" };

		static partial void RegisterMenus () {
			EngineHost.RegisterScene(1, "Title", BuildTitle);
			EngineHost.RegisterScene(2, "LevelSelect", BuildLevelSelect);
			// Store and Cards register an empty builder, so loading either adds nothing.
			EngineHost.RegisterScene(3, "Store", () => { });
			EngineHost.RegisterScene(4, "Cards", () => { });
			EngineHost.RegisterScene(5, "Achievements", BuildAchievements);
		}

		public static void BuildTitle () {
			// The camera stands 10 units in front of the origin. MenuCamera sets no projection, so
			// it keeps the default.
			MenuCamera(new Vector3(0f, 0f, -10f));
			new GameObject("Intro Controller").AddComponent<IntroController>().autoPlayTime = 4f;
		}

		public static void BuildLevelSelect () {
			// The camera starts at the origin; the drag control below moves it between the closed
			// book positions.
			GameObject camera = MenuCamera(Vector3.zero);
			MenuAudioDirector();
			LevelSelectController controller = new GameObject("Level Select Controller").AddComponent<LevelSelectController>();
			controller.books = new GameObject[GameProgression.WORLD_COUNT];
			controller.closedBookPositions = new Transform[GameProgression.WORLD_COUNT];
			for (int world = 0; world < GameProgression.WORLD_COUNT; world++) {
				// A null parent makes the local position a world position, so each marker lands at
				// world * BookDistance, the same x as its book.
				controller.closedBookPositions[world] = Node("Closed Book Position " + (world + 1), null, new Vector3(world * BookDistance, 0f, 0f));
				controller.books[world] = Book(world);
			}
			// The open book's pages sit right of the closed book; the tiles are on them.
			controller.openBook = Node("Open Book", null, new Vector3(2f, 0f, 0f)).gameObject;
			controller.bookClosedCameraPosition = Node("Book Closed Camera Position", null, new Vector3(0f, 0f, -10f));
			// The open view is closer (z -6) and shifted toward the open book at x 2. Both camera
			// positions are fixed and not set per world.
			controller.bookOpenCameraPosition = Node("Book Open Camera Position", null, new Vector3(2f, -0.5f, -6f));
			controller.openBookCenterSpeed = 2f;
			controller.closeBookSoundDelay = 0.3f;
			controller.bookOpenSound = Clip("book_open", 0.6f);
			controller.bookCloseSound = Clip("book_close", 0.5f);
			controller.clickLevelSound = Clip("click_level", 0.2f);
			controller.levelLockedSound = Clip("level_locked", 0.4f);

			GameObject worldSelect = new GameObject("World Select Touch Controller");
			ElasticDragControl drag = worldSelect.AddComponent<ElasticDragControl>();
			// The same array as closedBookPositions, so drag panes and book positions stay
			// index-aligned.
			drag.panes = controller.closedBookPositions;
			drag.target = camera.transform;
			controller.worldSelectTouchController = worldSelect;
			controller.levelSelectTouchController = new GameObject("Level Select Touch Controller");
			controller.levelSelectTouchController.AddComponent<TouchSender>();

			GameObject finger = new GameObject("Level Select Finger");
			controller.levelSelectFinger = finger.AddComponent<LevelSelectFingerSelection>();
			controller.levelSelectFinger.offset = new Vector3(0.15f, -0.15f, -0.3f);
			// The finger starts inactive.
			finger.SetActive(false);
		}

		/// <summary>
		/// A book: the animation, and the LevelBook with 78 placement nodes on the right page (13 tiles of six
		/// pieces: levels in four columns and three rows, the Knightmare below) and every template.
		/// </summary>
		static GameObject Book (int world) {
			GameObject book = new GameObject("Book " + (world + 1));
			book.transform.position = new Vector3(world * BookDistance, 0f, 0f);
			Animation animation = book.AddComponent<Animation>();
			animation.AddClip(AnimationClipOf("open", 0.5f), "open");
			animation.AddClip(AnimationClipOf("close", 0.5f), "close");
			LevelBook levelBook = book.AddComponent<LevelBook>();
			levelBook.world = world;
			levelBook.slideDistance = 8f;
			levelBook.slideTime = 0.4f;

			Transform page = Node("Page", book.transform, Vector3.zero);
			// The six offsets around a tile centre are upper left, the centre itself, upper right,
			// then a bottom row of three at -0.3.
			Vector3[] pieceOffsets = { new Vector3(-0.3f, 0.3f, 0f), Vector3.zero, new Vector3(0.3f, 0.3f, 0f),
				new Vector3(-0.3f, -0.3f, 0f), new Vector3(0f, -0.3f, 0f), new Vector3(0.3f, -0.3f, 0f) };
			// 13 tiles × 6 pieces = 78. Piece p of tile l is stored at index l * 6 + p, so tile 2
			// piece 3 is at 15.
			levelBook.placementNodes = new Transform[13 * 6];
			for (int level = 0; level < 13; level++) {
				// Below LEVELS_PER_WORLD a tile uses column level % 4 and row level / 4 (integer
				// division), so level 6 lands at (0.5 + 2, 1 - 1) = (2.5, 0). Any tile from
				// LEVELS_PER_WORLD up goes to (2, -2).
				Vector3 centre = level < GameProgression.LEVELS_PER_WORLD ? new Vector3(0.5f + level % 4, 1f - level / 4, 0f) : new Vector3(2f, -2f, 0f);
				for (int piece = 0; piece < 6; piece++) {
					Transform slot = Node("Slot " + level + "-" + piece, page, centre + pieceOffsets[piece]);
					slot.localScale = Vector3.one * 0.25f;
					levelBook.placementNodes[level * 6 + piece] = slot;
				}
			}

			// The templates sit 5 units behind the book in z, and every one is at that node's
			// origin.
			Transform templates = Node("Templates", book.transform, new Vector3(0f, 0f, 5f));
			levelBook.unlockedNodes = Templates("Unlocked Piece ", 5, templates);
			levelBook.lockedNodes = Templates("Locked Piece ", 5, templates);
			levelBook.lockedLevelNumbers = Templates("Locked Number ", GameProgression.LEVELS_PER_WORLD, templates);
			levelBook.unlockedLevelNumbers = Templates("Number ", GameProgression.LEVELS_PER_WORLD, templates);
			// Four rank templates and WORLD_COUNT card templates, and the Knightmare set below
			// gets the same counts.
			levelBook.ranks = Templates("Rank ", 4, templates);
			levelBook.cards = Templates("Card ", GameProgression.WORLD_COUNT, templates);
			levelBook.coin = Node("Coin", templates, Vector3.zero);
			levelBook.check = Node("Check", templates, Vector3.zero);
			levelBook.unlockedNodesKnightmare = Templates("Knightmare Unlocked Piece ", 5, templates);
			levelBook.lockedNodesKnightmare = Templates("Knightmare Locked Piece ", 5, templates);
			levelBook.numberKnightmare = Node("Knightmare Number", templates, Vector3.zero);
			levelBook.numberKnightmareLocked = Node("Knightmare Locked Number", templates, Vector3.zero);
			levelBook.ranksKnightmare = Templates("Knightmare Rank ", 4, templates);
			levelBook.cardsKnightmare = Templates("Knightmare Card ", GameProgression.WORLD_COUNT, templates);
			levelBook.coinKnightmare = Node("Knightmare Coin", templates, Vector3.zero);
			levelBook.checkKnightmare = Node("Knightmare Check", templates, Vector3.zero);
			return book;
		}

		public static void BuildAchievements () {
			// x 7.5 is the middle of the six-pane third row, which spans x 0..15; z -16 backs the
			// camera off.
			GameObject camera = MenuCamera(new Vector3(7.5f, 0f, -16f));
			MenuAudioDirector();
			AchievementsController controller = new GameObject("Achievements Controller").AddComponent<AchievementsController>();
			controller.zoomOffset = new Vector3(0f, 0f, -4f);
			controller.zoomSpeed = 0.5f;
			controller.doubleClickDelay = 0.4f;
			controller.questionMark = Node("Question Mark", null, new Vector3(0f, 0f, 5f));

			var objects = new System.Collections.Generic.List<Transform>();
			var hidden = new System.Collections.Generic.List<Transform>();
			GameObject[] rowControllers = new GameObject[3];
			string[] rowNames = { "Row One Controller", "Row Two Controller", "Row Three Controller" };
			for (int row = 0; row < 3; row++) {
				// Rows sit at y 3, 0 and -3, with panes 3 units apart in x.
				Transform rowNode = Node("Row " + (row + 1), null, new Vector3(0f, 3f - 3f * row, 0f));
				string[] ids = AchievementRows[row];
				Transform[] panes = new Transform[ids.Length];
				for (int column = 0; column < ids.Length; column++) {
					// The pane takes the taps and holds the achievement, or the question mark that replaces it.
					Transform pane = Node(ids[column], rowNode, new Vector3(3f * column, 0f, 0f));
					// This 2 by 2 collider is what the taps hit.
					pane.gameObject.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 0.5f);
					AchievementButton button = pane.gameObject.AddComponent<AchievementButton>();
					button.achievementIdentifier = ids[column];
					button.row = row + 1;
					panes[column] = pane;
					// The art node has the same name as its pane. achievementObjects collects
					// these art nodes, not the panes, in row order: 5 + 5 + 6 = 16.
					Transform art = Node(ids[column], pane, Vector3.zero);
					objects.Add(art);
					if (System.Array.IndexOf(hiddenAchievements, ids[column]) >= 0) {
						hidden.Add(art);
					}
				}
				rowControllers[row] = new GameObject(rowNames[row]);
				ElasticDragControl drag = rowControllers[row].AddComponent<ElasticDragControl>();
				drag.panes = panes;
				drag.target = camera.transform;
				if (row == 0) {
					// The first pane of row one, "too_easy".
					controller.firstAchievement = panes[0].gameObject;
				}
			}
			// Row controllers map by index, so rowControllers[0] is row one.
			controller.rowOneController = rowControllers[0];
			controller.rowTwoController = rowControllers[1];
			controller.rowThreeController = rowControllers[2];
			controller.achievementObjects = objects.ToArray();
			controller.hiddenAchievements = hidden.ToArray();
			controller.pickerController = new GameObject("Picker Controller");
			controller.pickerController.AddComponent<TouchSender>();
		}

		static GameObject MenuCamera (Vector3 position) {
			GameObject camera = new GameObject("Main Camera");
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>();
			camera.transform.position = position;
			return camera;
		}

		/// <summary>The scene's own Audio Director (scene 0's is not kept across loads); the UI Sound Player plays through it too.</summary>
		static void MenuAudioDirector () {
			// Always builds a new director, even if one exists, whereas BuildCourse checks by name
			// first.
			GameObject audio = new GameObject("Audio Director");
			AudioChannelBank bank = audio.AddComponent<AudioChannelBank>();
			bank.channelCount = 8;
			audio.AddComponent<AudioDirector>().audioBank = bank;
		}

		/// <summary>
		/// Creates a GameObject and returns its transform, placed relative to the given parent.
		/// </summary>
		static Transform Node (string name, Transform parent, Vector3 localPosition) {
			Transform node = new GameObject(name).transform;
			// The parent is set before localPosition, so the position is relative to it; a null
			// parent makes it world space.
			node.parent = parent;
			node.localPosition = localPosition;
			return node;
		}

		/// <summary>
		/// Names get the index appended, such as "Rank 0" to "Rank 3", and all share the parent's
		/// origin.
		/// </summary>
		static Transform[] Templates (string name, int count, Transform parent) {
			Transform[] nodes = new Transform[count];
			for (int i = 0; i < count; i++) {
				nodes[i] = Node(name + i, parent, Vector3.zero);
			}
			return nodes;
		}

		/// <summary>
		/// Every AudioClip in these files comes from here, carrying only a name and a length in
		/// seconds.
		/// </summary>
		static AudioClip Clip (string name, float length) {
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip.length = length;
			return clip;
		}

		/// <summary>
		/// Builds an animation clip with a name and length only; callers such as CourseAnimation
		/// set the wrap mode.
		/// </summary>
		static AnimationClip AnimationClipOf (string name, float length) {
			AnimationClip clip = new AnimationClip();
			clip.name = name;
			clip.length = length;
			return clip;
		}
	}
}
