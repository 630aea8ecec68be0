/*
 * Exercises the menus by booting the game under a recording output, driving it with keys, mouse
 * and whole steps, then checking the camera position, the loaded scene, the printed platform calls
 * and the templates filling each level tile. Every test starts with Boot, which resets the host,
 * captures printed lines and their frames in log and logFrames, seeds saved progress and usually
 * ends on level select. Go and Settle carry a scene load to its end, Tap makes one click, and
 * Tile, Number and FingerLevel read back what the level books built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;
using static TestSupport;
using Object = UnityEngine.Object;

/// <summary>The menus: title and intro, world and level select with the books, the achievements screen.</summary>
public class MenuTests
{
	/// <summary>
	/// Every line the host prints, in order; logFrames holds the frame it was printed on at the
	/// same index, so timings are read as logFrames[i] differences.
	/// </summary>
	readonly List<string> log = new List<string>();
	readonly List<int> logFrames = new List<int>();
	/// <summary>
	/// The finger sits at its marker's position plus this offset; FingerLevel matches with exact
	/// vector equality, so the offset must be the same one the game applies.
	/// </summary>
	static readonly Vector3 fingerOffset = new Vector3(0.15f, -0.15f, -0.3f);

	/// <summary>
	/// Starts the example's game on Android (its stand-in prints every platform call) with the saved progress
	/// given (null: none). Gameplay scenes are empty; unless the intro is wanted the title is empty and the
	/// game goes on to level select.
	/// </summary>
	void Boot (Action<InventoryManager> saved, bool intro = false) {
		TestSupport.Fresh(RuntimePlatform.Android);
		// Hooked before any scene loads so boot-time platform calls land in the log too.
		EngineHost.Output = line => { log.Add(line); logFrames.Add(EngineHost.FrameCount); };
		Scenes.RegisterAll();
		// Gameplay scene indices 6 to 57 all get empty bodies, so loading a level finishes without
		// running any level content.
		for (int i = 6; i < 58; i++) EngineHost.RegisterScene(i, "Level " + i, () => { });
		// An empty scene 1 takes the title's place, so boot passes straight through without the
		// intro.
		if (!intro) EngineHost.RegisterScene(1, "Title", () => { });
		if (saved != null) {
			// World 0 is unlocked before the callback, so seeded progress starts from an open
			// first world; the result is serialized into the Android host, which holds it as the
			// stored inventory the game reads at boot.
			InventoryManager.Instance.SetWorldLock(0, false);
			saved(InventoryManager.Instance);
			AndroidHost.Inventory = InventoryManager.Instance.SerializeInventory();
		}
		EngineHost.LoadFirstScene(0);
		Settle();
		// Ends on level select unless the intro test wants to stay on the title.
		if (!intro) Go(() => GameProgression.Instance.GoToLevelSelect());
	}

	/// <summary>Steps through a load; the play button of a gameplay level waits for Space.</summary>
	static void Go (Action start) {
		start();
		// Shared by Go and Boot; it assumes start has already begun a load, or the loop ends at
		// once.
		Settle();
	}
	static void Settle () {
		// One step first, so a load just requested has started before LoadInProgress is checked.
		EngineHost.Step();
		// At most 900 steps; a load that never finishes stops the loop silently and is caught by
		// the test's own asserts.
		for (int i = 0; i < 900 && GameProgression.Instance.LoadInProgress(); i++) {
			// Space is only held in gameplay scenes and only on even steps, so each key-down is a
			// fresh press.
			EngineHost.SetKey(KeyCode.Space, Application.loadedLevel >= 6 && i % 2 == 0);
			EngineHost.Step();
		}
		EngineHost.SetKey(KeyCode.Space, false);
		// Space is released, and two more steps let the newly loaded scene run before anything is
		// asserted.
		EngineHost.Step(2);
	}

	static void Tap (Vector3 world) {
		// A world point is projected to screen space; the button goes down on one step and up on
		// the next, so one Tap costs two steps.
		Vector3 point = Camera.main.WorldToScreenPoint(world);
		EngineHost.SetMouse(point, true);
		EngineHost.Step();
		EngineHost.SetMouse(point, false);
		EngineHost.Step();
	}
	static Vector3 Cam => Camera.main.transform.position;
	static void At (Vector3 expected) => Assert.True((Cam - expected).magnitude < 1e-3f, "camera at " + Cam + ", not " + expected);
	static GameObject Find (string name) => GameObject.Find(name);
	static void Send (string name, string method, object value) => Find(name).SendMessage(method, value);
	static bool Playing (string clip) => Object.FindObjectsOfType<AudioSource>().Any(s => s.isPlaying && s.clip != null && s.clip.name == clip);
	int Count (string line) => log.Count(l => l == line);

	/// <summary>The templates LevelBook cloned into a tile's six slots.</summary>
	static string[] Tile (int world, int level) {
		Transform page = Find("Book " + (world + 1)).transform.Find("Page");
		return Enumerable.Range(0, 6).Select(piece => {
			Vector3 slot = page.Find("Slot " + level + "-" + piece).position;
			// Last is taken because a rebuild can leave several active clones on one slot; only an
			// exact position match counts, and a slot with no match throws.
			return page.Cast<Transform>().Last(c => c.gameObject.activeSelf && c.name.EndsWith("(Clone)") && c.position == slot).name.Replace("(Clone)", "");
		}).ToArray();
	}
	static Transform Number (int world, int level) => Object.FindObjectsOfType<LevelSelectButtonMarker>()
		.Single(m => m.GetComponent<LevelSelectButton>().index == level && Mathf.RoundToInt(m.transform.position.x / 10f - 0.2f) == world).transform;
	static int FingerLevel () {
		Vector3 finger = Find("Level Select Finger").transform.position;
		return Object.FindObjectsOfType<LevelSelectButtonMarker>().Single(m => m.transform.position + fingerOffset == finger).GetComponent<LevelSelectButton>().index;
	}
	/// <summary>
	/// Marks one scene unlocked and completed with the given rank; coins and card default to not
	/// collected.
	/// </summary>
	static void Complete (InventoryManager inventory, int scene, int rank, bool coins = false, bool card = false) {
		inventory.SetLevelLocked(scene, false);
		inventory.SetLevelCompleted(scene, true);
		inventory.SetLevelRank(scene, rank);
		inventory.SetLevelCoinsCollected(scene, coins);
		inventory.SetLevelSecret(scene, card);
	}

	[Fact]
	public void TitleShowsTheIntroOverTheAutoplayLevelUntilCompleteIntro () {
		Boot(null, intro: true);
		// Up to 1500 steps until the third intro step appears; Space is held on even steps only
		// while scene 38 is loaded.
		for (int i = 0; i < 1500 && !log.Contains("android: setIntroViewStep(2)"); i++) {
			EngineHost.SetKey(KeyCode.Space, Application.loadedLevel == 38 && i % 2 == 0);
			EngineHost.Step();
		}
		EngineHost.SetKey(KeyCode.Space, false);
		Assert.True(log.IndexOf("Preparing to load async: 1") < log.IndexOf("Preparing to load async: 38"));
		Assert.Equal(38, Application.loadedLevel);
		string[] steps = { "android: showIntroView()", "android: setIntroViewStep(0)", "android: setIntroViewStep(1)", "android: setIntroViewStep(2)" };
		int[] at = steps.Select(s => log.IndexOf(s)).ToArray();
		Assert.True(at[0] >= 0 && at[0] < at[1] && at[1] < at[2] && at[2] < at[3]);
		// Two 2 s steps are 240 frames, which puts one step at a sixtieth of a second; the range
		// allows a frame or two of slack.
		Assert.InRange(logFrames[at[3]] - logFrames[at[1]], 239, 242);   // two steps of 2 s each on scaled time
		Assert.False(Find("Music Controller").GetComponent<AudioSource>().isPlaying);
		// 120 more steps later the intro still holds the game paused on scene 38, until
		// CompleteIntro restores the time scale and moves on to scene 2.
		EngineHost.Step(120);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(38, Application.loadedLevel);

		Go(() => Send("Intro Sequence Controller", "CompleteIntro", null));
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(2, Application.loadedLevel);
		Assert.Null(Find("Intro Sequence Controller"));
	}

	[Fact]
	public void WorldSelectMovesBetweenBooksAndOpensTheOneUnderTheCamera () {
		Boot(null);
		// Panes are 10 units apart in x with the camera at z -10; book 0 is at x 0.
		At(new Vector3(0f, 0f, -10f));
		Assert.Null(Find("Level Select Finger"));
		Assert.Equal(1, Count("android: showNotes()"));

		Press(KeyCode.RightArrow);
		Assert.InRange(Cam.x, 0.1f, 9.9f);
		// Space mid-glide opens book 1, still under the camera; once it closes, Right goes on to book 2
		Press(KeyCode.Space, 40);
		Press(KeyCode.Escape, 40);
		At(new Vector3(0f, 0f, -10f));
		Press(KeyCode.RightArrow, 20);
		At(new Vector3(10f, 0f, -10f));
		// a swipe of the finger to the right drags the camera left, then glides to the previous book
		EngineHost.SetMouse(new Vector3(300f, 384f, 0f), true);
		EngineHost.Step();
		EngineHost.SetMouse(new Vector3(500f, 384f, 0f), true);
		EngineHost.Step();
		Assert.InRange(Cam.x, 7.9f, 8.1f);
		EngineHost.SetMouse(new Vector3(500f, 384f, 0f), false);
		EngineHost.Step(20);
		At(new Vector3(0f, 0f, -10f));
		// ShowPane puts the camera on a pane at once, while SnapToPane glides there over several
		// steps.
		Send("World Select Touch Controller", "ShowPane", 3);
		At(new Vector3(30f, 0f, -10f));
		Send("World Select Touch Controller", "SnapToPane", 2);
		EngineHost.Step();
		Assert.InRange(Cam.x, 20.1f, 29.9f);
		EngineHost.Step(20);

		Press(KeyCode.Space, 40);   // world 2 is locked
		Assert.Equal(1, Count("android: showUpsell(2, false)"));
		At(new Vector3(20f, 0f, -10f));

		GameProgression.Instance.UnlockWorldExternal("1");
		Send("World Select Touch Controller", "ShowPane", 1);
		Press(KeyCode.Space);
		Assert.True(Find("Book 2").animation.IsPlaying("open"));
		Assert.True(Playing("book_open"));
		EngineHost.Step(40);
		// An open book pulls the camera 2 units right, 0.5 down and 4 nearer; the book to its left
		// moves from x 0 to x -8.
		At(new Vector3(12f, -0.5f, -6f));
		Assert.Equal(-8f, Find("Book 1").transform.position.x);
		Assert.NotNull(Find("Level Select Finger"));
		Assert.Null(Find("World Select Touch Controller"));

		Press(KeyCode.Escape);   // Back closes the book
		Assert.True(Find("Book 2").animation.IsPlaying("close"));
		Assert.Null(Find("Level Select Finger"));
		EngineHost.Step(40);
		At(new Vector3(10f, 0f, -10f));
		Assert.Equal(0f, Find("Book 1").transform.position.x);
		Assert.True(Playing("book_close"));

		// Alpha2 leads to scene 4, Alpha3 to scene 3 and Escape to scene 1, each reached from
		// level select.
		Press(KeyCode.Alpha2);   // Restart opens the cards
		Settle();
		Assert.Equal(4, Application.loadedLevel);
		Go(() => GameProgression.Instance.GoToLevelSelect());
		Press(KeyCode.Alpha3);   // Store
		Settle();
		Assert.Equal(3, Application.loadedLevel);
		Go(() => GameProgression.Instance.GoToLevelSelect());
		Press(KeyCode.Escape);   // Back to the title
		Settle();
		Assert.Equal(1, Application.loadedLevel);
	}

	[Fact]
	public void BooksBuildTriggerTilesFromProgressAndRebuildThem () {
		Boot(inventory => Complete(inventory, 6, 3, true, true));
		LevelSelectButton[] pieces = Find("Book 1").GetComponentsInChildren<LevelSelectButton>();
		// Thirteen tiles of six pieces give 78 buttons, all triggers on layer 9, and there is one
		// marker per tile.
		Assert.Equal(78, pieces.Length);
		Assert.All(pieces, p => Assert.True(p.collider.isTrigger && p.gameObject.layer == 9));
		Assert.Equal(Enumerable.Range(0, 13).SelectMany(l => Enumerable.Repeat(l, 6)), pieces.Select(p => p.index).OrderBy(i => i));
		Assert.Equal(Enumerable.Range(0, 13), Find("Book 1").GetComponentsInChildren<LevelSelectButtonMarker>().Select(m => m.GetComponent<LevelSelectButton>().index).OrderBy(i => i));
		Assert.Equal("Unlocked Piece 0", Tile(0, 1)[0]);
		LevelBook book = Find("Book 1").GetComponentInChildren<LevelBook>();
		Assert.All(book.lockedNodes.Concat(book.lockedNodesKnightmare), t => Assert.False(t.gameObject.activeSelf));

		// Completing scene 7 turns tile (0,1)'s first piece into a Check; the count staying at 78
		// shows the rebuild replaces pieces instead of adding more.
		Complete(InventoryManager.Instance, 7, 0);
		Find("Level Select Controller").GetComponent<LevelSelectController>().InventoryChanged();
		EngineHost.Step();
		Assert.Equal("Check", Tile(0, 1)[0]);
		Assert.Equal(78, Find("Book 1").GetComponentsInChildren<LevelSelectButton>().Length);

		// World 1's tiles show locked numbers until the world is unlocked and the controller is
		// told of it.
		Assert.Equal("Locked Number 0", Tile(1, 0)[1]);
		GameProgression.Instance.UnlockWorldExternal("1");
		Send("Level Select Controller", "WorldUnlockedExternal", "1");
		EngineHost.Step();
		Assert.Equal("Number 0", Tile(1, 0)[1]);
	}

	[Fact]
	public void ChoosingALevelByFingerOrTap () {
		Boot(inventory => Complete(inventory, 6, 2));
		Assert.Equal(0, FingerLevel());

		// A point off the number still hits the locked tile: the game logs the level, plays the
		// locked sound and starts no load.
		Tap(Number(0, 3).position + new Vector3(0.3f, 0.3f, 0f));   // any piece of a locked tile
		Assert.Contains("Loading Level: 0-3", log);
		Assert.True(Playing("level_locked"));
		Tap(Number(0, 12).position);   // a locked Knightmare also says so
		Assert.Equal(1, Count("android: showKnightmareLockedDialog()"));
		Assert.False(GameProgression.Instance.LoadInProgress());

		Press(KeyCode.RightArrow);
		Assert.Equal(1, FingerLevel());
		// Level 1 stops on the item dialog; EquipAndContinue then loads scene 7, world 0's second
		// level.
		Press(KeyCode.Space);   // level 1 needs the wooden sword
		Assert.True(Playing("click_level"));
		Assert.Equal(1, Count("android: showItemRequiredDialog(\"weapon\")"));
		Assert.False(GameProgression.Instance.LoadInProgress());
		Go(() => GameProgression.Instance.EquipAndContinue("weapon"));
		Assert.Equal(7, Application.loadedLevel);

		Go(() => GameProgression.Instance.GoToLevelSelect());   // back after a level: its book is open
		Tap(Number(0, 0).position);
		Settle();
		Assert.Equal(6, Application.loadedLevel);
	}

	[Fact]
	public void AchievementsScreenShowsQuestionMarksAndZoomsIntoRows () {
		Boot(inventory => { inventory.SetAchievementStatus("too_easy", 1f); inventory.SetAchievementStatus("chicken", 1f); });
		Press(KeyCode.Alpha4);   // Code opens the achievements
		Settle();
		Assert.Equal(5, Application.loadedLevel);
		AchievementsController controller = Find("Achievements Controller").GetComponent<AchievementsController>();
		// Only the two achievements seeded as done are active.
		Assert.Equal(new[] { "chicken", "too_easy" }, controller.achievementObjects.Where(t => t.gameObject.activeSelf).Select(t => t.name).OrderBy(n => n));
		Transform[] marks = Object.FindObjectsOfType<Transform>().Where(t => t.name == "Question Mark(Clone)").ToArray();
		// Fourteen question marks cover the others, and under each mark's parent the child named
		// after the parent is hidden.
		Assert.Equal(14, marks.Length);
		Assert.All(marks, m => Assert.False(m.parent.Find(m.parent.name).gameObject.activeSelf));

		Vector3 booked1 = Find("booked1").transform.position;
		Tap(booked1);
		EngineHost.Step(40);
		// Zooming in puts the camera 4 units in front of the chosen achievement.
		At(booked1 + new Vector3(0f, 0f, -4f));
		Assert.Contains("android: showAchievementDetails(\"booked1\", false, false)", log);
		// Moving on hides the details at once; the next details only appear once the glide ends,
		// with the camera at x 6.
		Press(KeyCode.RightArrow);
		Assert.Contains("android: hideAchievementDetails()", log);
		Assert.DoesNotContain("android: showAchievementDetails(\"booked2\", false, false)", log);
		EngineHost.Step(20);
		Assert.Contains("android: showAchievementDetails(\"booked2\", false, false)", log);
		Assert.Equal(6f, Cam.x, 3);

		Press(KeyCode.Escape);
		EngineHost.Step(40);
		// Zoomed out, the camera rests at (7.5, 0, -16) with the picker shown; a second Escape
		// loads scene 2.
		At(new Vector3(7.5f, 0f, -16f));
		Assert.NotNull(Find("Picker Controller"));
		Press(KeyCode.Escape);
		Settle();
		Assert.Equal(2, Application.loadedLevel);
	}

	[Fact]
	public void WorldIndexComesFromTheCameraPosition () {
		Boot(inventory => inventory.SetWorldLock(1, false));
		// With world 1 unlocked in the seeded progress, boot opened a book; it is closed first.
		Press(KeyCode.Escape, 40);   // close the book the game opened
		Send("World Select Touch Controller", "ShowPane", 1);
		// x 14.9 still counts as pane 1, so its book opens, while x 15.1 counts as pane 2, which
		// is locked and shows the upsell.
		Camera.main.transform.position = new Vector3(14.9f, 0f, -10f);
		Press(KeyCode.Space, 40);
		At(new Vector3(12f, -0.5f, -6f));
		Press(KeyCode.Escape, 40);
		Camera.main.transform.position = new Vector3(15.1f, 0f, -10f);
		Press(KeyCode.Space);
		Assert.Equal(1, Count("android: showUpsell(2, false)"));
		Send("Level Select Controller", "PlayPreviewExternal", "");
		Settle();
		// The preview loads scene 30, six plus twice twelve, for the world at the camera.
		Assert.Equal(6 + 2 * 12, Application.loadedLevel);
	}

	[Fact]
	public void LevelSelectOpensAsTheLastPlayedWorldSays () {
		// With only scene 6 done, level select opens book 0 with the camera at (2, -0.5, -6) and
		// the finger shown.
		Boot(inventory => Complete(inventory, 6, 0));   // an unfinished world: straight into its open book
		At(new Vector3(2f, -0.5f, -6f));
		Assert.NotNull(Find("Level Select Finger"));

		// Scenes 6 to 17 are world 0's twelve levels; with all of them done and world 1 locked,
		// boot shows book 1 closed at x 10.
		Action<InventoryManager> worldOneDone = inventory => { for (int l = 0; l < 12; l++) Complete(inventory, 6 + l, 0); };
		Boot(worldOneDone);   // from the title, the next world is locked: its closed book
		At(new Vector3(10f, 0f, -10f));
		Assert.Null(Find("Level Select Finger"));

		// Level 11 is world 0's last level; returning from it glides on to the next book.
		Go(() => GameProgression.Instance.GoToLevel(0, 11));   // after the boss of the completed world: glide to the next book
		GlidesToTheNextBook();

		Go(() => GameProgression.Instance.GoToLevel(0, 3));   // back from the title, the played world is completed: glide on
		Go(() => GameProgression.Instance.GoToTitle());
		GlidesToTheNextBook();
	}

	/// <summary>Level select loaded after a completed world: the camera glides from its book to the next one.</summary>
	static void GlidesToTheNextBook () {
		// Loaded without Settle so the glide can be caught mid-way, after waiting at most 300
		// steps for level select to appear.
		GameProgression.Instance.GoToLevelSelect();
		for (int i = 0; i < 300 && Find("Level Select Controller") == null; i++) EngineHost.Step();
		EngineHost.Step(2);
		Assert.InRange(Cam.x, 0f, 9.9f);
		EngineHost.Step(30);
		At(new Vector3(10f, 0f, -10f));
		Assert.Null(Find("Level Select Finger"));
	}

	[Fact]
	public void TilesComeFromTheTemplatesOfEachProgressCase () {
		Boot(inventory => {
			Complete(inventory, 6, 3, true, true);
			Complete(inventory, 7, 1);
			inventory.SetWorldLock(1, false);
			Complete(inventory, 55, 2, true, true);
		});
		// Each case picks its templates: rank, coin and card pieces only where they were earned,
		// plain pieces elsewhere, locked templates for locked tiles, and Knightmare templates for
		// tile 12.
		Assert.Equal(new[] { "Check", "Number 0", "Rank 3", "Coin", "Unlocked Piece 3", "Card 0" }, Tile(0, 0));
		Assert.Equal(new[] { "Check", "Number 1", "Rank 1", "Unlocked Piece 2", "Unlocked Piece 3", "Unlocked Piece 4" }, Tile(0, 1));
		Assert.Equal(new[] { "Unlocked Piece 0", "Number 2", "Unlocked Piece 1", "Unlocked Piece 2", "Unlocked Piece 3", "Unlocked Piece 4" }, Tile(0, 2));
		Assert.Equal(new[] { "Locked Piece 0", "Locked Number 3", "Locked Piece 1", "Locked Piece 2", "Locked Piece 3", "Locked Piece 4" }, Tile(0, 3));
		Assert.Equal(new[] { "Knightmare Locked Piece 0", "Knightmare Locked Number", "Knightmare Locked Piece 1", "Knightmare Locked Piece 2", "Knightmare Locked Piece 3", "Knightmare Locked Piece 4" }, Tile(0, 12));
		// a completed Knightmare, once unlocked, with its coins and the world's card
		GameProgression.Instance.UnlockAllLevels();
		Find("Level Select Controller").GetComponent<LevelSelectController>().InventoryChanged();
		EngineHost.Step();
		Assert.Equal(new[] { "Knightmare Check", "Knightmare Number", "Knightmare Rank 2", "Knightmare Coin", "Knightmare Unlocked Piece 3", "Knightmare Card 1" }, Tile(1, 12));
	}

	[Fact]
	public void FingerStopsAtTheEdgesOfTheTiles () {
		Boot(null);
		Press(KeyCode.Space, 40);
		Assert.Equal(0, FingerLevel());
		KeyCode[] moves = { KeyCode.LeftArrow, KeyCode.UpArrow, KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.RightArrow,
			KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.DownArrow, KeyCode.DownArrow };
		// Tiles form rows of four (0-3, 4-7, 8-11) with 12 alone below; moves past an edge keep
		// the finger in place, as when Right from 3 stays at 3, and Down from 10 reaches 12.
		int[] levels = { 0, 0, 1, 2, 3, 3, 7, 11, 11, 10, 12, 12 };
		for (int i = 0; i < moves.Length; i++) {
			Press(moves[i]);
			Assert.Equal(levels[i], FingerLevel());
		}
	}

	[Fact]
	public void MovingBetweenAchievementRowsKeepsTheColumn () {
		Boot(null);
		Go(() => GameProgression.Instance.GoToAchievements());
		Press(KeyCode.Space, 40);   // Jump zooms into the first achievement
		KeyCode[] moves = { KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.RightArrow,
			KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.RightArrow, KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.UpArrow };
		// Right stops at booked4, the last in its row; Down and Up change row and keep the column,
		// and Up from the top row stays.
		string[] panes = { "booked1", "booked2", "booked3", "booked4", "booked4", "too_hard", "davy_jones_locker", "trolled", "too_hard", "booked4", "booked4" };
		for (int i = 0; i < moves.Length; i++) {
			Press(moves[i], 40);
			Assert.Equal(Find(panes[i]).transform.position.x, Cam.x, 3);
			Assert.Equal(Find(panes[i]).transform.position.y, Cam.y, 3);
		}
	}

	[Fact]
	public void TwoTapsWithinTheDelayZoomOut () {
		Boot(null);
		Go(() => GameProgression.Instance.GoToAchievements());
		Press(KeyCode.Space, 40);
		Vector3 zoomed = Cam;
		// One unit forward of the camera, so the point is in front of it when projected.
		Tap(zoomed + Vector3.forward);
		// Each Tap takes two steps; 30 steps between taps is too long for a double tap, but the
		// next Tap comes right away and zooms out.
		EngineHost.Step(30);   // 0.5 s later is too late for a double tap
		Tap(zoomed + Vector3.forward);
		Assert.NotNull(Find("Row One Controller"));
		Tap(zoomed + Vector3.forward);   // the next within 0.4 s
		Assert.Null(Find("Row One Controller"));
		EngineHost.Step(40);
		At(new Vector3(7.5f, 0f, -16f));
		Assert.True(Find("Picker Controller").activeSelf);
	}
}
