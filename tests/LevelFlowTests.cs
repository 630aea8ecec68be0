/*
 * Boots the example's game or starts a course, drives it with keys, touches and direct calls on
 * GameProgression and InventoryManager, and checks the loaded scene, time scale, music, HUD
 * sprites and logged lines. Every output line goes to log, so platform calls, the lines starting
 * android:, and engine messages are read back as strings, in order where Ordered is used. Boot and
 * Course both start from TestSupport.Fresh; Enter and Finish build on them to pass a load's play
 * button and to reach the results. Until here fails the test when its condition is not met within
 * 1200 frames.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;
using static TestSupport;

/// <summary>Around a level: the load, music, HUD, on-screen buttons, pause menu, level end and UI sounds.</summary>
public class LevelFlowTests
{
	/// <summary>
	/// xUnit builds a new instance for each test, so each test begins with an empty log.
	/// </summary>
	readonly List<string> log = new List<string>();

	/// <summary>The example's game from scene 0 (platform calls printed on Android), with an empty title.</summary>
	void Boot () {
		TestSupport.Fresh(RuntimePlatform.Android);
		EngineHost.Output = log.Add;
		Scenes.RegisterAll();
		EngineHost.RegisterScene(1, "Title", () => { });
		EngineHost.LoadFirstScene(0);
		// One frame, then as many as the first load needs, so a test starts with no load running.
		EngineHost.Step();
		Until(() => !GameProgression.Instance.LoadInProgress());
	}

	/// <summary>A course started directly, as the example's --scene does; the extra coins go beside its three.</summary>
	void Course (int scene = 6, int extraCoins = 0, RuntimePlatform platform = RuntimePlatform.Android, Action beforeStart = null) {
		TestSupport.Fresh(platform);
		EngineHost.Output = log.Add;
		Scenes.RegisterAll();
		EngineHost.LoadFirstScene(scene);
		// Bare objects tagged Coin, added before the first frame beside the course's three; the
		// results then count 3 + extraCoins coins in the level.
		for (int i = 0; i < extraCoins; i++) new GameObject("Extra Coin").tag = "Coin";
		// Runs after the scene is loaded and before its first two frames.
		beforeStart?.Invoke();
		EngineHost.Step(2);
	}

	/// <summary>Loads a scene and, for a level, takes the play button with Space.</summary>
	static void Enter (Action start) {
		start();
		// Waits until either the play button shows or the load ends without one; Space takes the
		// button, and the second wait lets the load finish.
		Until(() => Play.activeSelf || !GameProgression.Instance.LoadInProgress());
		if (Play.activeSelf) Press(KeyCode.Space);
		Until(() => !GameProgression.Instance.LoadInProgress());
	}

	static void Until (Func<bool> done) {
		for (int i = 0; i < 1200 && !done(); i++) EngineHost.Step();
		Assert.True(done());
	}
	static GameObject Find (string name) => GameObject.Find(name);
	static CameraTransitionController Iris => Find("TransitionCamera").GetComponent<CameraTransitionController>();
	static GameObject Play => Iris.playButton;
	static AudioSource Music => Find("Music Controller").audio;
	static HUD Hud => Find("HUD").GetComponent<HUD>();
	static SpriteDefinition Sprite (HUD.HudSpriteIndex index) => Hud.sprites[(int)index];
	static GameObject Knight => GameObject.FindWithTag("Player");
	static GameFlowController Flow => Find("Game Flow Controller").GetComponent<GameFlowController>();
	static bool Shown (params HUD.HudSpriteIndex[] sprites) => sprites.All(s => Sprite(s).Visible);

	/// <summary>The lines appear in the log in this order.</summary>
	void Ordered (params string[] lines) {
		// at is the index of the last match and each line is searched only after it, so a repeated
		// line must appear again later; FindIndex gives -1 when nothing matches, which fails next
		// > at. For a log A, B, A, Ordered(B, A) finds B at 1 and A at 2 and passes.
		int at = -1;
		foreach (string line in lines) {
			int next = log.FindIndex(at + 1, l => l == line);
			Assert.True(next > at, "missing after line " + at + ": " + line);
			at = next;
		}
	}

	int Results () => log.Count(l => l.StartsWith("android: showResults("));

	/// <summary>The knight picks up coins and maybe the secret gear, then is put into the Level End's trigger; the results show.</summary>
	void Finish (int coins, bool secret) {
		// Only the missing coins are sent as Coin hits, from the current count up to coins; if the
		// knight already holds that many, none are sent.
		for (int i = Knight.GetComponent<KnightInventory>().CoinCount; i < coins; i++) Knight.SendMessage("ReceivedHit", HitRecord.HitType.Coin);
		if (secret) Knight.SendMessage("ReceivedHit", HitRecord.HitType.Gear);
		// The results count is taken before the move, so the wait ends on a new results line,
		// followed by one more frame.
		int shown = Results();
		Knight.transform.position = Find("Level End").transform.position;
		Until(() => Results() > shown);
		EngineHost.Step();
	}

	[Fact]
	public void LoadingALevelClosesTheIrisOnRealTimeAndWaitsForPlay () {
		Boot();
		Enter(() => GameProgression.Instance.GoToAutoPlay());
		Assert.Contains("android: showTextDisplay(-1, 1)", log);   // the intro's text instead of world and level
		log.Clear();
		// A sideways gravity of length 5, since |(4, 3, 0)| = 5, which the load must turn back to
		// (0, -5, 0).
		Physics.gravity = new Vector3(4f, 3f, 0f);
		GameProgression.Instance.GoToLevel(20);
		// A load stops game time at once; the iris still animates, so it runs on real time.
		Assert.Equal(0f, Time.timeScale);
		EngineHost.Step(15);
		Assert.True(Iris.Animating);
		Assert.InRange(Iris.iris.localScale.x, 0.9f, 1.1f);   // half of openScale 2 after 0.25 of 0.5 real seconds
		Until(() => Play.activeSelf);
		Assert.Equal(20, Application.loadedLevel);
		Assert.Equal(new Vector3(0f, -5f, 0f), Physics.gravity);   // downward again, same strength
		// Set while the play button waits: time stays at 0 for 60 more frames and only takes 0.5
		// when Space takes the button.
		Flow.timeScale = 0.5f;
		EngineHost.Step(60);
		Assert.Equal(0f, Time.timeScale);
		Press(KeyCode.Space);
		Assert.False(Play.activeSelf);
		Assert.Equal(0.5f, Time.timeScale);
		Until(() => !GameProgression.Instance.LoadInProgress());
		Assert.False(Iris.iris.gameObject.activeSelf);
		// These lines must appear in this order, with any other lines between them.
		Ordered("android: hideNotes()", "Iris out", "android: showLoading()", "android: showTextDisplay(1, 2)", "Loaded!",
			"android: hideLoading()", "Play button shown", "Play button hidden", "android: hideTextDisplay()", "Iris in");
		Assert.NotNull(Find("HUD"));
	}

	[Fact]
	public void MusicPlaysTheTrackOfTheSceneKindOrWorld () {
		Boot();
		Assert.Equal("title music", Music.clip.name);
		Assert.True(Music.isPlaying);
		GameProgression.Instance.GoToLevel(6);
		Assert.False(Music.isPlaying);   // another track comes next
		Until(() => Play.activeSelf);
		Assert.Equal("world 1 music", Music.clip.name);
		Assert.False(Music.isPlaying);   // starts after the play button
		Enter(() => { });
		Assert.True(Music.isPlaying);
		GameProgression.Instance.GoToLevel(7);
		Assert.True(Music.isPlaying);    // same world, same track
		Enter(() => { });
		// Switching sound off stops the music on the next frame; loading level 18 then sets the
		// world 2 track but keeps it silent until sound is on again.
		InventoryManager.Instance.SetSoundOn(false);
		EngineHost.Step();
		Assert.False(Music.isPlaying);
		Enter(() => GameProgression.Instance.GoToLevel(18));
		Assert.Equal("world 2 music", Music.clip.name);
		Assert.False(Music.isPlaying);
		InventoryManager.Instance.SetSoundOn(true);
		EngineHost.Step();
		Assert.True(Music.isPlaying);
	}

	[Fact]
	public void HudPlacesItsSpritesAndFollowsTheKnight () {
		// AttackAllowed is turned off before the first frame, so the attack button is hidden.
		Course(platform: RuntimePlatform.OSXEditor, beforeStart: () => Knight.GetComponent<KnightInventory>().AttackAllowed = false);
		Knight.GetComponent<KnightMotion>().Freeze();   // stays clear of the pit while its clock runs down
		KnightInventory inventory = Knight.GetComponent<KnightInventory>();
		Transform jump = Sprite(HUD.HudSpriteIndex.JumpButton).position.transform;
		// Places are fractions of 1024 by 768: the jump button sits at 0.92 across and 0.1 up.
		Assert.Equal(new Vector3(0.92f * 1024, 0.1f * 768, 0f), jump.position);
		Assert.Equal(0.1f * 1280, jump.lossyScale.x, 3);
		Assert.True(Shown(HUD.HudSpriteIndex.JumpButton, HUD.HudSpriteIndex.SlideButton, HUD.HudSpriteIndex.ShieldButton));
		Assert.False(Shown(HUD.HudSpriteIndex.AttackButton));
		Assert.False(Shown(HUD.HudSpriteIndex.PauseIcon));
		// Holding Space shows the selected jump sprite two frames on, and releasing it hides it
		// after one.
		EngineHost.SetKey(KeyCode.Space, true);
		EngineHost.Step(2);
		Assert.True(Shown(HUD.HudSpriteIndex.JumpButtonSelected));
		EngineHost.SetKey(KeyCode.Space, false);
		EngineHost.Step();
		Assert.False(Shown(HUD.HudSpriteIndex.JumpButtonSelected));
		// After Press pauses, pressing P again unpauses; the pause button shows frame 1 while held
		// and 0 once released.
		Press(KeyCode.P);
		EngineHost.SetKey(KeyCode.P, true);   // unpauses on the way down
		EngineHost.Step();
		Assert.Equal(1, Sprite(HUD.HudSpriteIndex.PauseButton).CurrentFrame);   // held
		EngineHost.SetKey(KeyCode.P, false);
		EngineHost.Step();
		Assert.Equal(0, Sprite(HUD.HudSpriteIndex.PauseButton).CurrentFrame);
		// The gear spiral's _ColorBalance tracks the share of life left, RemainingLife / MaxLife,
		// and the spiral turns from one frame to the next.
		Assert.Equal(inventory.RemainingLife / inventory.MaxLife, Hud.gearSpiral.renderer.material.GetFloat("_ColorBalance"), 3);
		Quaternion spin = Hud.gearSpiral.localRotation;
		EngineHost.Step();
		Assert.NotEqual(spin, Hud.gearSpiral.localRotation);

		// An AnimPlayer on the HUD's sprite manager with a 4-frame sprite at 10 frames a second,
		// started at frame 0: 31 steps of 1/60 s are about 0.52 s, so 5 frames pass, and 5 mod 4 =
		// 1.
		AnimPlayer player = new GameObject("Torch").AddComponent<AnimPlayer>();
		player.spriteMan = Hud.spriteMan;
		player.randomizeStartFrame = false;
		SpriteDefinition flame = new SpriteDefinition { position = player.gameObject, frameCount = 4, framesPerSecond = 10f };
		player.sprites = new[] { flame };
		EngineHost.Step(1 + 6 * 5);
		Assert.Equal(1, flame.CurrentFrame);   // five frames a tenth of a second each pass, wrapping after 4

		// Samples the exclamation point over 30 frames: just under 0.4 of MaxLife it stays hidden
		// throughout, while below 0.25 both states appear, so it blinks.
		bool[] Blinks () => Enumerable.Range(0, 30).Select(_ => { EngineHost.Step(); return Shown(HUD.HudSpriteIndex.ExclamationPoint); }).ToArray();
		Until(() => inventory.RemainingLife < 0.4f * inventory.MaxLife);
		Assert.DoesNotContain(true, Blinks());   // above the cutoff 0.3
		Until(() => inventory.RemainingLife < 0.25f * inventory.MaxLife);
		Assert.Contains(true, Blinks());
		Assert.Contains(false, Blinks());
		// One frame after time is over the wind-down mesh and gray tint show, the jump button
		// hides and the pause button takes frame 2.
		Until(() => inventory.TimeOver);
		EngineHost.Step();
		Assert.True(Hud.windDownMesh.activeSelf);
		Assert.True(Hud.grayTint.activeSelf);
		Assert.False(Shown(HUD.HudSpriteIndex.JumpButton));
		Assert.Equal(2, Sprite(HUD.HudSpriteIndex.PauseButton).CurrentFrame);

		TestSupport.Fresh(RuntimePlatform.Android);
		AndroidHost.Ouya = true;   // a TV: TV-aware places move 0.05 inward, the others stay
		Scenes.RegisterAll();
		// No frame is stepped: the HUD's places are already set when the scene loads.
		EngineHost.LoadFirstScene(6);
		Vector3 pause = Sprite(HUD.HudSpriteIndex.PauseButton).position.transform.position;
		Assert.Equal(0.89f * 1024, pause.x, 2);
		Assert.Equal(0.85f * 768, pause.y, 2);
		Assert.Equal(new Vector3(0.5f * 1024, 0.3f * 768, 0f), Sprite(HUD.HudSpriteIndex.Restart).position.transform.position);
	}

	[Fact]
	public void OnScreenButtonTurnsATouchInsideItIntoItsKey () {
		Course(platform: RuntimePlatform.OSXEditor);
		InputManager input = InputManager.Instance;
		Vector3 attack = Sprite(HUD.HudSpriteIndex.AttackButton).position.transform.position;
		// A touch at the attack button's centre triggers Button2 on that frame and reads as
		// Pressed on the next.
		EngineHost.SetMouse(attack, true);
		EngineHost.Step();
		Assert.True(input.GetTriggered(InputManager.KeyType.Button2));
		EngineHost.Step();
		Assert.Equal(InputManager.KeyEventType.Pressed, input.GetKeyStatus(InputManager.KeyType.Button2));
		EngineHost.SetMouse(attack + new Vector3(200f, 0f, 0f), true);   // slid off the button
		EngineHost.Step();
		Assert.False(input.GetPressed(InputManager.KeyType.Button2));
		EngineHost.SetMouse(attack, false);
		EngineHost.Step();

		input.Reset();   // what each load does: the buttons register again
		EngineHost.Step();
		EngineHost.SetMouse(attack, true);
		EngineHost.Step();
		Assert.True(input.GetTriggered(InputManager.KeyType.Button2));
		EngineHost.SetMouse(attack, false);
		EngineHost.Step();

		Flow.TriggerPause(true);   // hidden buttons take no touches
		EngineHost.Step();
		EngineHost.SetMouse(attack, true);
		EngineHost.Step();
		Assert.False(input.GetPressed(InputManager.KeyType.Button2));
	}

	[Fact]
	public void PauseKeyPausesAndTheMenuTogglesSound () {
		Course();
		Press(KeyCode.P);
		Assert.True(Flow.Paused);
		Assert.Equal(0f, Time.timeScale);
		Assert.Contains("android: setGameState(\"paused\")", log);
		Assert.True(Shown(HUD.HudSpriteIndex.PauseIcon, HUD.HudSpriteIndex.LevelSelect, HUD.HudSpriteIndex.Upgrade, HUD.HudSpriteIndex.Restart, HUD.HudSpriteIndex.Sound));
		Assert.True(Hud.whiteTint.activeSelf);
		// Up must light the sound entry.
		Press(KeyCode.UpArrow);
		Assert.True(Shown(HUD.HudSpriteIndex.SoundGlow));
		log.Clear();
		// Space on it switches sound off, shows frame 1 of the Sound sprite and writes the
		// inventory through the platform.
		Press(KeyCode.Space);
		Assert.False(InventoryManager.Instance.GetSoundOn());
		Assert.Equal(1, Sprite(HUD.HudSpriteIndex.Sound).CurrentFrame);
		Assert.Contains(log, l => l.StartsWith("android: writeInventory("));
		Press(KeyCode.P);
		Assert.False(Flow.Paused);
		Assert.Equal(1f, Time.timeScale);
		Assert.Contains("android: setGameState(\"playing\")", log);
		Assert.False(Shown(HUD.HudSpriteIndex.PauseIcon) || Shown(HUD.HudSpriteIndex.Sound));
		Assert.False(Shown(HUD.HudSpriteIndex.PauseButton));   // keys hide the on-screen buttons on Android
		EngineHost.SetMouse(Vector3.zero, true);   // a touch shows them again
		EngineHost.Step();
		EngineHost.SetMouse(Vector3.zero, false);
		Until(() => Knight.GetComponent<KnightMotion>().Style == KnightMotion.MovementStyle.Death);   // into the pit
		EngineHost.Step();
		// Dead in the pit, the pause button shows frame 2, as after time over.
		Assert.Equal(2, Sprite(HUD.HudSpriteIndex.PauseButton).CurrentFrame);
	}

	[Fact]
	public void PauseMenuMovesFromEachEntryAndChoosesTheStore () {
		Course();
		Press(KeyCode.P);
		(KeyCode key, HUD.HudSpriteIndex glow)[] moves = {
			(KeyCode.LeftArrow, HUD.HudSpriteIndex.LevelSelectGlow), (KeyCode.UpArrow, HUD.HudSpriteIndex.PauseGlow),
			(KeyCode.DownArrow, HUD.HudSpriteIndex.RestartGlow), (KeyCode.RightArrow, HUD.HudSpriteIndex.UpgradeGlow),
			(KeyCode.LeftArrow, HUD.HudSpriteIndex.RestartGlow), (KeyCode.LeftArrow, HUD.HudSpriteIndex.LevelSelectGlow),
			(KeyCode.RightArrow, HUD.HudSpriteIndex.RestartGlow), (KeyCode.UpArrow, HUD.HudSpriteIndex.PauseGlow),
			(KeyCode.UpArrow, HUD.HudSpriteIndex.SoundGlow), (KeyCode.LeftArrow, HUD.HudSpriteIndex.SoundGlow),
			(KeyCode.DownArrow, HUD.HudSpriteIndex.PauseGlow), (KeyCode.DownArrow, HUD.HudSpriteIndex.RestartGlow),
			(KeyCode.RightArrow, HUD.HudSpriteIndex.UpgradeGlow), (KeyCode.UpArrow, HUD.HudSpriteIndex.PauseGlow),
			(KeyCode.RightArrow, HUD.HudSpriteIndex.UpgradeGlow), (KeyCode.LeftArrow, HUD.HudSpriteIndex.RestartGlow),
		};
		HUD.HudSpriteIndex[] glows = { HUD.HudSpriteIndex.LevelSelectGlow, HUD.HudSpriteIndex.NextLevelGlow, HUD.HudSpriteIndex.UpgradeGlow,
			HUD.HudSpriteIndex.PauseGlow, HUD.HudSpriteIndex.RestartGlow, HUD.HudSpriteIndex.SoundGlow };
		// Each move must light exactly one of the six glows, the listed one; from Restart, Right
		// leads to Upgrade, which Space chooses, setting the game back to playing and loading the
		// store.
		foreach (var move in moves) {
			Press(move.key);
			Assert.Equal(new[] { move.glow }, glows.Where(g => Shown(g)).ToArray());
		}
		Press(KeyCode.RightArrow);
		Press(KeyCode.Space);   // Upgrade
		Assert.Contains("android: setGameState(\"playing\")", log);
		Until(() => !GameProgression.Instance.LoadInProgress());
		Assert.Equal((int)GameProgression.Levels.Store, Application.loadedLevel);
	}

	[Fact]
	public void LevelEndScoresSavesShowsResultsAndGoesOn () {
		Course();
		Finish(2, false);
		Assert.Equal("victory music", Music.clip.name);
		Assert.True(Music.isPlaying);
		Assert.Equal(0f, Time.timeScale);
		// 10 bonus + floor(60 * 2/3) = 50: rank C, no S bonus.
		Assert.Contains("android: showResults(10, 40, 2, 3, 0, 50, 0, 0, 0, 0)", log);
		Assert.True(InventoryManager.Instance.GetLevelCompleted(6));
		Assert.Equal(50, InventoryManager.Instance.GetLevelScore(6));
		Assert.True(Shown(HUD.HudSpriteIndex.NextLevel, HUD.HudSpriteIndex.Restart, HUD.HudSpriteIndex.LevelSelect));
		Assert.False(Shown(HUD.HudSpriteIndex.JumpButton));
		// The award dialog for the wooden sword must come before the dialog asking for a weapon.
		Ordered("android: showAwardItemDialog(\"weapon_wooden_sword\", true)", "android: showItemRequiredDialog(\"weapon\")");
		Assert.False(Find("Level End").collider.enabled);   // fires once
		Assert.Equal(1, Results());

		GameProgression.Instance.EquipAndContinue("weapon");   // the native dialog's answer
		Enter(() => { });
		// Level 7 is loaded; finished with all three coins, Escape takes Next to level 8.
		Assert.Equal(7, Application.loadedLevel);
		Finish(3, false);
		Press(KeyCode.Escape);   // Next
		Enter(() => { });
		Assert.Equal(8, Application.loadedLevel);

		Course(beforeStart: () => Find("HUD").SetActive(false));   // a course without a HUD shows its results too
		Finish(3, false);
	}

	[Fact]
	public void RankThresholdsBonusAndFlooredCoinPoints () {
		// Coins in the level, coins collected, secret: coin points (60 * share, floored), rank, S bonus.
		(int coins, int collected, bool secret, int points, int rank, int bonus)[] runs = {
			(4, 3, false, 45, 1, 0), (4, 3, true, 45, 2, 0), (4, 4, true, 60, 3, 20), (7, 1, false, 8, 0, 0),
		};
		// Example rows: 1 of 7 coins gives floor(60 / 7) = floor(8.57) = 8 points and a total of
		// 10 + 8 = 18 at rank 0; all 4 of 4 with the secret give 10 + 60 + 10 + 20 bonus = 100 at
		// rank 3; the secret alone moves 3 of 4 from total 55 at rank 1 to total 65 at rank 2.
		foreach (var run in runs) {
			// extraCoins tops the course's three up to the row's coin count.
			Course(extraCoins: run.coins - 3);
			Finish(run.collected, run.secret);
			int total = 10 + run.points + (run.secret ? 10 : 0) + run.bonus;
			Assert.Contains(string.Format("android: showResults(10, {0}, {1}, {2}, {3}, {4}, 0, 0, {5}, {6})",
				run.points, run.collected, run.coins, run.secret ? 10 : 0, total, run.rank, run.bonus), log);
			// The same rank is stored for scene 6.
			Assert.Equal(run.rank, InventoryManager.Instance.GetLevelRank(6));
		}
	}

	[Fact]
	public void ResultsShowTheOldBestAndTheMenuChoices () {
		Course();
		// A stored best of 70 equals this run's 10 + 60; the record field must show that old 70,
		// and rank 2 is reported.
		InventoryManager.Instance.SetLevelScore(6, 70);
		Finish(3, false);
		Assert.Contains("android: showResults(10, 60, 3, 3, 0, 70, 70, 0, 2, 0)", log);   // the record field: the old best
		Press(KeyCode.LeftArrow);
		Assert.True(Shown(HUD.HudSpriteIndex.RestartGlow));
		Press(KeyCode.UpArrow);   // no pause icon on the results: stays
		Assert.True(Shown(HUD.HudSpriteIndex.RestartGlow));
		Press(KeyCode.Alpha2);    // Restart
		Enter(() => { });
		Assert.Equal(6, Application.loadedLevel);
		Finish(3, false);
		Press(KeyCode.Alpha1);    // Level Select
		Until(() => !GameProgression.Instance.LoadInProgress());
		Assert.Equal((int)GameProgression.Levels.LevelSelect, Application.loadedLevel);
	}

	[Fact]
	public void SpecialItemDialogWinsOverTheAwardAndTheLastLevelShowsTheEnding () {
		Course();
		// Range(7, 11) marks scenes 7 through 17, plus 54, twelve secrets, so the gear taken here
		// is the thirteenth.
		foreach (int scene in Enumerable.Range(7, 11).Concat(new[] { 54 })) InventoryManager.Instance.SetLevelSecret(scene, true);
		Finish(0, true);   // the thirteenth card
		Assert.Contains("android: showSpecialItemDialog(0)", log);
		Assert.DoesNotContain(log, l => l.StartsWith("android: showAwardItemDialog("));

		log.Clear();
		// Scene 53 finished without coins shows the ending view and no dialog asking for an item.
		Course(53);
		Finish(0, false);
		Assert.Contains("android: showEndingView()", log);
		Assert.DoesNotContain(log, l => l.StartsWith("android: showItemRequiredDialog("));
	}

	[Fact]
	public void LoadsIgnoredWhileOneRunsAndThePlayButtonWaitsForAClick () {
		Boot();
		GameProgression.Instance.GoToLevel(6);
		// The request for 9 while 6 loads is dropped, the play button waits through 300 frames,
		// and a ResetLevel during that wait starts no load, as the single Loading level async: 6
		// line shows.
		GameProgression.Instance.GoToLevel(9);
		Until(() => Play.activeSelf);
		EngineHost.Step(300);
		Assert.True(Play.activeSelf && GameProgression.Instance.LoadInProgress());
		GameProgression.Instance.ResetLevel();
		EngineHost.SetMouse(new Vector3(10f, 10f, 0f), true);   // a click anywhere
		EngineHost.Step();
		EngineHost.SetMouse(new Vector3(10f, 10f, 0f), false);
		Until(() => !GameProgression.Instance.LoadInProgress());
		Assert.Equal(6, Application.loadedLevel);
		Assert.Single(log, l => l.StartsWith("Loading level async: 6"));
		Assert.DoesNotContain("Loading level async: 9", log);
		// Once no load runs, ResetLevel loads 6 a second time.
		Enter(() => GameProgression.Instance.ResetLevel());
		Assert.Equal(2, log.Count(l => l == "Loading level async: 6"));
		Enter(() => GameProgression.Instance.GoToPreviousLevel());   // the level it left: itself
		Enter(() => GameProgression.Instance.GoToTitle());
		Enter(() => GameProgression.Instance.GoToPreviousLevel());
		Assert.Equal(6, Application.loadedLevel);
	}

	[Fact]
	public void UiSoundsPlayThroughTheAudioDirector () {
		Boot();
		Enter(() => GameProgression.Instance.GoToAchievements());
		Press(KeyCode.Space);   // zoom in: confirm
		Assert.Contains(Find("Audio Director").GetComponents<AudioSource>(), s => s.isPlaying && s.clip.name == "confirm");
		EngineHost.Step(40);    // the camera zooms in
		Press(KeyCode.Escape);  // zoom out: cancel
		Assert.Contains(Find("Audio Director").GetComponents<AudioSource>(), s => s.isPlaying && s.clip.name == "cancel");
	}
}
