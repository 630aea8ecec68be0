/*
 * Checks game progress: startup, input, level completion, unlock rules, saving, and achievements.
 * Scene maps a (world, level) pair to a scene index. Fresh resets all engine and singleton state
 * and collects EngineHost output into log. At places a GameProgression in a chosen scene. Done
 * writes a finished level straight into the inventory, without the completion logic. Count
 * searches log. Most tests fill the inventory with Done and then call the rule under test.
 */
using System.Collections.Generic;
using Example;
using JsonFx.Json;
using UnityEngine;
using Xunit;

public class ProgressTests
{
	/// <summary>
	/// Shared static state; this only works because TestSupport turns off parallel test runs.
	/// </summary>
	static List<string> log;
	static InventoryManager Inv { get { return InventoryManager.Instance; } }
	/// <summary>
	/// Regular levels 0-11 of a world are 12 consecutive scenes from 6: (0,0) gives 6, (1,3) gives
	/// 21, (0,11) gives 17. Any level of 12 or more gives 54 + world, so the knightmares are scenes
	/// 54-57 and (2,12) gives 56.
	/// </summary>
	static int Scene (int world, int level) { return level < 12 ? world * 12 + level + 6 : 54 + world; }

	static void Fresh (RuntimePlatform platform = RuntimePlatform.OSXEditor) {
		TestSupport.Fresh(platform);
		log = new List<string>();
		EngineHost.Output = log.Add;
	}

	/// <summary>Starts the game on scene 0 as the example builds it and lets the title load.</summary>
	static void Start () {
		Scenes.RegisterAll();
		// Scene 1 is registered as Title with an empty body, so the asynchronous load has a target
		// that builds nothing. The 120 steps let that load finish.
		EngineHost.RegisterScene(1, "Title", () => { });
		EngineHost.LoadFirstScene(0);
		EngineHost.Step(120);
	}

	/// <summary>A Game Progression object in the given scene, as a level that was loaded.</summary>
	static GameProgression At (int scene) {
		// Makes the scene current, adds GameProgression by hand and steps one frame so its startup
		// runs before Instance is read.
		EngineHost.LoadFirstScene(scene);
		new GameObject("Game Progression").AddComponent<GameProgression>();
		EngineHost.Step();
		return GameProgression.Instance;
	}

	static void Done (int world, int level, GameProgression.Rank rank, bool secret = false) {
		// Rank is stored as its int value; no achievement or unlock logic runs.
		Inv.SetLevelCompleted(Scene(world, level), true);
		Inv.SetLevelRank(Scene(world, level), (int)rank);
		Inv.SetLevelSecret(Scene(world, level), secret);
	}

	/// <summary>
	/// Counts lines that contain the text, so a call line with arguments still matches.
	/// </summary>
	static int Count (string text) { return log.FindAll(l => l.Contains(text)).Count; }

	class InputProbe : MonoBehaviour
	{
		public List<InputManager.KeyEventType> seen = new List<InputManager.KeyEventType>();
		/// <summary>
		/// Runs once per step, so seen gets one Button1 state per frame.
		/// </summary>
		void Update () { seen.Add(InputManager.Instance.GetKeyStatus(InputManager.KeyType.Button1)); }
	}

	[Fact]
	public void StartWithoutSaveOpensANewGameValidatesAndLoadsTheTitle () {
		Fresh();
		Start();
		// Achievements are validated before the title level's asynchronous load is started.
		int validated = log.IndexOf("Validating achievements...");
		Assert.True(validated >= 0);
		Assert.True(log.IndexOf("Loading level async: 1") > validated);
		Assert.Equal(1, Application.loadedLevel);
		Assert.NotNull(GameObject.Find("Startup"));
		Assert.NotNull(GameObject.Find("Game Progression"));
		// A new game opens world 0 and only its first level. It also wears the feathered helm and
		// owns the wooden sword without wearing it.
		Assert.False(Inv.GetWorldLock(0));
		Assert.True(Inv.GetWorldLock(1));
		Assert.False(Inv.GetLevelLocked(Scene(0, 0)));
		Assert.True(Inv.GetLevelLocked(Scene(0, 1)));
		Assert.True(Inv.GetEquipped("helm_feathered"));
		Assert.True(Inv.GetOwned("weapon_wooden_sword"));
		Assert.False(Inv.GetEquipped("weapon_wooden_sword"));
	}

	[Fact]
	public void StartWithASavedInventoryContinuesFromIt () {
		Fresh(RuntimePlatform.Android);
		for (int level = 0; level < 12; level++) Done(0, level, GameProgression.Rank.B);
		Inv.SetWorldLock(0, false);
		Inv.SetWorldLock(1, false);
		Inv.SetSoundOn(false);
		// The save goes to the Android host with "High" replaced by "Low" and the in-memory
		// inventory is emptied. Everything checked after Start must therefore come from the stored
		// save.
		AndroidHost.Inventory = Inv.SerializeInventory().Replace("\"High\"", "\"Low\"");
		Inv.LoadInventory("{}");
		Start();
		Assert.True(Inv.GetLevelCompleted(Scene(0, 11)));
		Assert.False(Inv.GetSoundOn());
		Assert.Equal(1, GameProgression.Instance.CurrentWorld);
		Assert.False(Inv.GetLevelLocked(Scene(1, 0)));
		Assert.True(Inv.GetLevelLocked(Scene(2, 0)));
		// With only B ranks, the world 0 knightmare stays locked.
		Assert.True(Inv.GetLevelLocked(Scene(0, 12)));
		// ValidateEquipment: levels (0,1) and (0,8) are done, so sword and shield are worn.
		Assert.True(Inv.GetEquipped("weapon_wooden_sword"));
		Assert.True(Inv.GetEquipped("shield_wooden"));
		// Startup validation awards these from the loaded progress.
		Assert.Equal(1f, Inv.GetAchievementStatus("booked1"));
		Assert.Equal(1f, Inv.GetAchievementStatus("too_easy"));
		Assert.Equal(1, Count("android: unityStartupComplete()"));
		// Low quality, read from the save, sets a texture limit of 1.
		Assert.Equal(1, QualitySettings.masterTextureLimit);
		Assert.Equal(1, Application.loadedLevel);
	}

	[Fact]
	public void InputFollowsKeysAndTouchesEachFrame () {
		Fresh();
		Start();
		InputProbe probe = new GameObject("probe").AddComponent<InputProbe>();
		InputManager input = InputManager.Instance;
		EngineHost.SetKey(KeyCode.Space, true);
		EngineHost.Step(2);
		EngineHost.SetKey(KeyCode.Space, false);
		EngineHost.Step(2);
		// Two frames down then two up give one state per frame: Triggered, Pressed,
		// ReleaseTriggered, Released.
		Assert.Equal(new[] { InputManager.KeyEventType.Triggered, InputManager.KeyEventType.Pressed,
			InputManager.KeyEventType.ReleaseTriggered, InputManager.KeyEventType.Released }, probe.seen);

		var actions = new Dictionary<KeyCode, Constants.ActionKeyMap> {
			{ KeyCode.Space, Constants.ActionKeyMap.Jump }, { KeyCode.X, Constants.ActionKeyMap.Sword },
			{ KeyCode.UpArrow, Constants.ActionKeyMap.ShieldUp }, { KeyCode.DownArrow, Constants.ActionKeyMap.Slide },
			{ KeyCode.P, Constants.ActionKeyMap.Pause }, { KeyCode.Escape, Constants.ActionKeyMap.Menu_Back },
			{ KeyCode.Alpha1, Constants.ActionKeyMap.LevelSelect }, { KeyCode.Alpha2, Constants.ActionKeyMap.Restart },
			{ KeyCode.Alpha3, Constants.ActionKeyMap.Store }, { KeyCode.Alpha4, Constants.ActionKeyMap.Code },
		};
		var keys = new Dictionary<KeyCode, InputManager.KeyType> {
			{ KeyCode.JoystickButton0, InputManager.KeyType.Button1 }, { KeyCode.LeftArrow, InputManager.KeyType.Left },
			{ KeyCode.RightArrow, InputManager.KeyType.Right }, { KeyCode.Alpha5, InputManager.KeyType.Menu5 },
		};
		// Action keys are turned into KeyTypes through Constants.ActionToKey and checked alongside
		// the raw keys.
		foreach (var pair in actions) keys[pair.Key] = Constants.ActionToKey(pair.Value);
		foreach (var pair in keys) {
			EngineHost.SetKey(pair.Key, true);
			EngineHost.Step();
			Assert.True(input.GetTriggered(pair.Value), pair.Key.ToString());
			EngineHost.SetKey(pair.Key, false);
			// Two frames up let the key settle back to released, so the next key's trigger is not
			// affected.
			EngineHost.Step(2);
		}

		EngineHost.SetMouse(new Vector3(100, 200, 0), true);
		EngineHost.Step();
		// A mouse press counts as touch 0 at the mouse position: triggered on the first frame,
		// pressed on the next.
		Assert.Equal(1, input.GetTouchPointCount());
		Assert.True(input.GetTouchTriggered(0));
		Assert.Equal(new Vector2(100, 200), input.GetTouchPoint(0));
		EngineHost.Step();
		Assert.True(input.GetTouchPressed(0));
		EngineHost.SetMouse(new Vector3(100, 200, 0), false);
		EngineHost.Step();
		// On the release frame the touch is still counted but is neither pressed nor triggered;
		// one frame later it is gone.
		Assert.Equal(1, input.GetTouchPointCount());
		Assert.False(input.GetTouchPressed(0) || input.GetTouchTriggered(0));
		EngineHost.Step();
		Assert.Equal(0, input.GetTouchPointCount());

		// Android: a key hides the HUD's on-screen buttons and its material takes the controller art (2x2); a touch undoes both.
		Fresh(RuntimePlatform.Android);
		Start();
		// The HUD exists only in a level, so the game goes to (0,0) and waits for it to load.
		GameProgression.Instance.GoToLevel(Scene(0, 0));
		EngineHost.Step(120);
		HUD hud = GameObject.Find("HUD").GetComponent<HUD>();
		Texture art = hud.renderer.sharedMaterial.mainTexture;
		Assert.True(hud.sprites[(int)HUD.HudSpriteIndex.JumpButton].Visible);
		Assert.Equal(1, art.width);
		TestSupport.Press(KeyCode.Space);
		Assert.False(hud.sprites[(int)HUD.HudSpriteIndex.JumpButton].Visible);
		Assert.Equal(2, art.width);
		EngineHost.SetMouse(new Vector3(500, 400, 0), true);
		EngineHost.Step(2);
		Assert.True(hud.sprites[(int)HUD.HudSpriteIndex.JumpButton].Visible);
		Assert.Equal(1, art.width);

		// The casts of KnightMotion hit only user layers, never LevelBook's glow layer 9.
		int mask = Constants.MakeLayerMask(Constants.Layers.SolidToPlayer, Constants.Layers.SolidToPlayerOnly,
			Constants.Layers.SolidToPlayerTriggerTouch, Constants.Layers.RaycastOnly, Constants.Layers.BlockSlideOnly);
		// & binds tighter than |, so this checks that bits 0-7 (Unity's built-in layers) and bit 9
		// are clear.
		Assert.Equal(0, mask & 0xff | mask & (1 << 9));
		// Five set bits shows that the five layers are distinct.
		Assert.Equal(5, System.Numerics.BitOperations.PopCount((uint)mask));
	}

	[Fact]
	public void ProgressRulesRecordLevelsAndChooseTheNextScene () {
		Fresh();
		GameProgression gp = At(Scene(0, 0));
		gp.NewGame();
		// The arguments are coins, secret, score and rank; all of them are recorded and the score
		// goes to the wallet.
		gp.CompleteLevel(true, true, 800, GameProgression.Rank.A);
		int scene = Scene(0, 0);
		Assert.True(Inv.GetLevelCompleted(scene) && Inv.GetLevelCoinsCollected(scene) && Inv.GetLevelSecret(scene));
		Assert.Equal(800, Inv.GetLevelScore(scene));
		Assert.Equal(GameProgression.Rank.A, gp.GetLevelRank(0, 0));
		Assert.Equal(800, Inv.GetWallet());
		// Completing (0,0) opens (0,1) only.
		Assert.False(gp.IsLevelLocked(0, 1));
		Assert.True(gp.IsLevelLocked(0, 2));

		// (0,1) wants the wooden sword worn: to level select until it is.
		gp.GoToNextLevel();
		EngineHost.Step(2);
		// Without the sword worn, GoToNextLevel loads scene 2.
		Assert.Equal(2, Application.loadedLevel);
		Inv.SetOwned("weapon_wooden_sword", true);
		gp.GoToLevel(0, 0);
		EngineHost.Step(2);
		gp.GoToNextLevel();
		EngineHost.Step(2);
		Assert.Equal(Scene(0, 1), Application.loadedLevel);

		// Only the first death of an attempt counts: Flame then Pit gives 1, and after ResetLevel
		// one more gives 2.
		gp.PlayerDeath(Vector3.zero, HitRecord.HitType.Flame);
		gp.PlayerDeath(Vector3.zero, HitRecord.HitType.Pit);
		Assert.Equal(1, gp.CurrentLevelDeaths);
		gp.ResetLevel();
		EngineHost.Step(2);
		gp.PlayerDeath(Vector3.zero, HitRecord.HitType.Pit);
		Assert.Equal(2, gp.CurrentLevelDeaths);
	}

	[Fact]
	public void BestScoreAndRankAreKeptUnlessBeaten () {
		Fresh();
		GameProgression gp = At(Scene(1, 3));
		// An equal score with a higher rank changes nothing: score, rank and wallet stay at 800
		// and A.
		gp.CompleteLevel(false, false, 800, GameProgression.Rank.A);
		gp.CompleteLevel(false, false, 800, GameProgression.Rank.S);
		Assert.Equal(800, Inv.GetLevelScore(Scene(1, 3)));
		Assert.Equal(GameProgression.Rank.A, gp.GetLevelRank(1, 3));
		Assert.Equal(800, Inv.GetWallet());
		// A higher score replaces score and rank together even though B is lower, and the wallet
		// goes to 1000.
		gp.CompleteLevel(true, false, 1000, GameProgression.Rank.B);
		Assert.Equal(1000, Inv.GetLevelScore(Scene(1, 3)));
		Assert.Equal(GameProgression.Rank.B, gp.GetLevelRank(1, 3));
		Assert.Equal(1000, Inv.GetWallet());
		Assert.True(gp.AreLevelCoinsCollected(1, 3));
	}

	[Fact]
	public void SavingKeepsEveryFieldThroughTheSerializedString () {
		Fresh(RuntimePlatform.Android);
		// Builds the save object directly and serializes it with JsonFx, so loading is checked
		// apart from the game's own writer.
		var data = new InventoryManager.SaveData {
			Wallet = 321, SoundOn = false, GraphicsQuality = PlatformTools.GraphicsQuality.Medium,
			FacebookPlugUsed = true, GooglePlusPlugUsed = true,
		};
		data.Owned["helm_feathered"] = true;
		data.Owned["shield_wooden"] = false;
		data.WorldLocks[2] = false;
		data.Achievements["passing_grades"] = 0.25f;
		data.Levels[Scene(2, 12)] = new InventoryManager.LevelRecord {
			Completed = true, CoinsCollected = true, Secret = true, Score = 90, Rank = 3, Locked = false };
		string saved = JsonWriter.Serialize(data);
		Inv.LoadInventory(saved);
		Assert.Equal(321, Inv.GetWallet());
		Assert.False(Inv.GetSoundOn());
		Assert.Equal(PlatformTools.GraphicsQuality.Medium, Inv.GetGraphicsQuality());
		Assert.True(Inv.GetFacebookPlugUsed() && Inv.GeGooglePlusPlugUsed());
		Assert.Equal(new Dictionary<string, object> { { "helm_feathered", true }, { "shield_wooden", false } }, Inv.GetOwnedItems());
		Assert.False(Inv.GetWorldLock(2));
		// World 1 was not in the data and keeps its default lock.
		Assert.True(Inv.GetWorldLock(1));
		Assert.Equal(0.25f, Inv.GetAchievementStatus("passing_grades"));
		int scene = Scene(2, 12);
		Assert.True(Inv.GetLevelCompleted(scene) && Inv.GetLevelCoinsCollected(scene) && Inv.GetLevelSecret(scene));
		Assert.Equal(90, Inv.GetLevelScore(scene));
		Assert.Equal(3, Inv.GetLevelRank(scene));
		Assert.False(Inv.GetLevelLocked(scene));
		// scene - 1 is 55, the world 1 knightmare, which was not set and so stays locked.
		Assert.True(Inv.GetLevelLocked(scene - 1));
		// Serializing again gives the identical string, so no field is lost or reordered.
		Assert.Equal(saved, Inv.SerializeInventory());
		// On Android, Save passes that string to the host's inventory.
		Inv.Save();
		Assert.Equal(saved, AndroidHost.Inventory);
	}

	[Fact]
	public void UnlockRulesGateLevelsOnWornItems () {
		Fresh();
		GameProgression gp = At(Scene(0, 7));
		gp.NewGame();
		MasterOfUnlocking rules = MasterOfUnlocking.Instance;
		string missing;
		// (0,8) needs a shield, and the missing requirement comes back as "shield".
		Assert.False(rules.ItemRequirementsMet(0, 8, out missing));
		Assert.Equal("shield", missing);
		gp.EquipAndContinue(missing);
		Assert.True(Inv.GetEquipped("shield_wooden"));

		// (0,0) awards the sword owned, not worn; a worn award stays worn.
		Inv.Reset();
		gp.GoToLevel(0, 0);
		EngineHost.Step(2);
		gp.CompleteLevel(false, false, 10, GameProgression.Rank.C);
		Assert.True(Inv.GetOwned("weapon_wooden_sword") && !Inv.GetEquipped("weapon_wooden_sword"));
		Inv.SetOwned("weapon_wooden_sword", true);
		gp.CompleteLevel(false, false, 10, GameProgression.Rank.C);
		Assert.True(Inv.GetEquipped("weapon_wooden_sword"));

		Assert.Equal("shield_wooden", rules.GetAwardItem(0, 7));
		// For every world, levels 11-13 need no items and award none, and no special lock applies
		// to any level 0-13.
		for (int world = 0; world < 4; world++) {
			for (int level = 11; level <= 13; level++) {
				Assert.True(rules.ItemRequirementsMet(world, level, out missing));
				Assert.Null(missing);
				Assert.Null(rules.GetAwardItem(world, level));
			}
			for (int level = 0; level <= 13; level++) Assert.False(rules.SpecialLockApplies(world, level));
		}
	}

	[Fact]
	public void UnlockOrderKnightmareAndLockedWorlds () {
		Fresh(RuntimePlatform.Android);
		GameProgression gp = At(Scene(0, 11));
		Inv.SetWorldLock(0, false);
		Done(0, 0, GameProgression.Rank.A);
		Done(0, 1, GameProgression.Rank.A);
		Done(0, 4, GameProgression.Rank.A);
		// With levels 0, 1 and 4 done, unlocking opens 0 and 5 but leaves 2 and 6 locked.
		gp.UnlockLevels(0);
		Assert.False(gp.IsLevelLocked(0, 0) || gp.IsLevelLocked(0, 5));
		Assert.True(gp.IsLevelLocked(0, 2) && gp.IsLevelLocked(0, 6));

		// Every regular level except 3 is at S and level 3 is at B. Even after (0,11) is completed
		// at A, the knightmare and world 1 stay locked.
		for (int level = 0; level < 11; level++) Done(0, level, level == 3 ? GameProgression.Rank.B : GameProgression.Rank.S);
		gp.CompleteLevel(false, false, 70, GameProgression.Rank.A);
		Assert.True(gp.IsLevelLocked(0, 12));
		Assert.True(gp.IsLevelLocked(1, 0));
		// Raising level 3 to A is enough to open the knightmare.
		Done(0, 3, GameProgression.Rank.A);
		gp.UnlockLevels(0);
		Assert.False(gp.IsLevelLocked(0, 12));

		// None of the steps so far saved the inventory.
		Assert.Equal(0, Count("android: writeInventory"));
		// The world is given as a string; only world 1 and its first level open, and the inventory
		// is saved exactly once.
		gp.UnlockWorldExternal("1");
		Assert.False(gp.IsWorldLocked(1));
		Assert.False(gp.IsLevelLocked(1, 0));
		Assert.True(gp.IsWorldLocked(2));
		Assert.Equal(1, Count("android: writeInventory"));
	}

	[Fact]
	public void AchievementsUnlockOnceAndAreSaved () {
		Fresh(RuntimePlatform.Android);
		GameProgression gp = At(Scene(0, 0));
		gp.NewGame();
		AchievementUnlocker unlocker = AchievementUnlocker.Instance;
		unlocker.SpawnedCockatrice();
		unlocker.LevelCompleted(0, 0, 0, true, GameProgression.Rank.A);
		gp.CompleteLevel(false, true, 70, GameProgression.Rank.A);
		// One A-ranked completion is 1 of the 24 that passing_grades counts.
		foreach (string name in new[] { "too_easy", "carded", "short_changed", "chicken" })
			Assert.Equal(1f, Inv.GetAchievementStatus(name));
		Assert.Equal(1f / 24f, Inv.GetAchievementStatus("passing_grades"));
		Assert.Equal(0f, Inv.GetAchievementStatus("hard_headed"));
		Assert.Equal(5, Count("android: writeInventory"));
		Assert.Contains("\"too_easy\":1", AndroidHost.Inventory);

		// Repeating the same events on a new level adds no save, so achievements that are already
		// complete are not written again.
		unlocker.NewLevel();
		unlocker.SpawnedCockatrice();
		unlocker.KilledCockatrice();
		unlocker.LevelCompleted(0, 0, 0, true, GameProgression.Rank.A);
		Assert.Equal(5, Count("android: writeInventory"));
	}

	[Fact]
	public void AchievementRulesAndThresholds () {
		Fresh();
		At(Scene(0, 0));
		AchievementUnlocker unlocker = AchievementUnlocker.Instance;
		unlocker.UnlockDavyJonesLocker();
		Assert.Equal(1f, Inv.GetAchievementStatus("davy_jones_locker"));
		// With levels 0-9 done, reporting (0,10) is not enough. booked1 comes only once (0,10) is
		// stored as done and (0,11) is reported.
		for (int level = 0; level < 10; level++) Done(0, level, GameProgression.Rank.C);
		unlocker.LevelCompleted(0, 10, 1, false, GameProgression.Rank.C);
		Assert.Equal(0f, Inv.GetAchievementStatus("booked1"));
		Done(0, 10, GameProgression.Rank.C);
		unlocker.LevelCompleted(0, 11, 1, false, GameProgression.Rank.C);
		Assert.Equal(1f, Inv.GetAchievementStatus("booked1"));

		// i / 12 and i % 12 give world 1 levels 0-11 and world 2 levels 0-9: 22 levels at A. With
		// the reported (3,0), that makes 23 of 24.
		for (int i = 0; i < 22; i++) Done(1 + i / 12, i % 12, GameProgression.Rank.A);
		unlocker.LevelCompleted(3, 0, 1, false, GameProgression.Rank.A);
		Assert.Equal(23f / 24f, Inv.GetAchievementStatus("passing_grades"));
		Done(3, 0, GameProgression.Rank.A);
		unlocker.LevelCompleted(3, 0, 1, false, GameProgression.Rank.S);   // already A or better: not counted again
		Assert.Equal(23f / 24f, Inv.GetAchievementStatus("passing_grades"));
		unlocker.LevelCompleted(3, 1, 1, false, GameProgression.Rank.S);
		Assert.Equal(1f, Inv.GetAchievementStatus("passing_grades"));
		unlocker.LevelCompleted(2, 12, 1, false, GameProgression.Rank.C);
		Assert.Equal(1f, Inv.GetAchievementStatus("what_a_knightmare"));
		Inv.SetAchievementStatus("what_a_knightmare", 0f);

		// i / 13 and i % 13 cover worlds 0-2 levels 0-12 and world 3 levels 0-11, all with
		// secrets. Reporting (3,12) with its secret completes the set.
		for (int i = 0; i < 51; i++) Done(i / 13, i % 13, GameProgression.Rank.C, true);
		unlocker.LevelCompleted(3, 12, 1, true, GameProgression.Rank.C);
		Assert.Equal(1f, Inv.GetAchievementStatus("decked_out"));
		// Knightmares of worlds 0-2 were done before: too hard, but not the first-knightmare award.
		Assert.Equal(1f, Inv.GetAchievementStatus("too_hard"));
		Assert.Equal(0f, Inv.GetAchievementStatus("what_a_knightmare"));
		Assert.Equal(0f, Inv.GetAchievementStatus("elite_knighthood") + Inv.GetAchievementStatus("trolled"));
		// Clearing the stored secret of (3,9) and then reporting that level with its secret earns
		// trolled.
		Inv.SetLevelSecret(Scene(3, 9), false);
		unlocker.LevelCompleted(3, 9, 1, true, GameProgression.Rank.C);
		Assert.Equal(1f, Inv.GetAchievementStatus("trolled"));
	}
}
