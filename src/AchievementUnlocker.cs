/*
 * Decides which achievements the player has earned and records each one both in the inventory
 * store and on the platform service. ValidateAchievements recomputes everything from saved
 * progress and resends it to the platform. LevelCompleted reacts to one finished level and assumes
 * it runs before GameProgression records that level, since it compares the new result against the
 * stored completion, rank and card state. A lazily created singleton holds per-level cockatrice
 * counters, which NewLevel resets and the spawn and kill calls raise for the chicken check.
 */
using UnityEngine;
using AdventureTime;

public class AchievementUnlocker {
	/// <summary>
	/// Per-level counters, reset by NewLevel and read only by the chicken check in LevelCompleted.
	/// </summary>
	private int cockatriceDeathCount = 0;
	private int cockatriceSpawnCount = 0;
	/// <summary>
	/// Declared volatile so the double-checked lock in Instance never hands other threads a
	/// reference to a half-built object.
	/// </summary>
	private volatile static AchievementUnlocker _instance;
	private static object _lock = new object();
	private static string TOO_EASY = "too_easy";
	private static string BOOKED1 = "booked1";
	private static string BOOKED2 = "booked2";
	private static string BOOKED3 = "booked3";
	private static string BOOKED4 = "booked4";
	private static string WHAT_A_KNIGHTMARE = "what_a_knightmare";
	private static string ELITE_KNIGHTHOOD = "elite_knighthood";
	private static string DECKED_OUT = "decked_out";
	private static string HARD_HEADED = "hard_headed";
	private static string TOO_HARD = "too_hard";
	private static string CARDED = "carded";
	private static string PASSING_GRADES = "passing_grades";
	private static string CHICKEN = "chicken";
	private static string DAVY_JONES_LOCKER = "davy_jones_locker";
	private static string TROLLED = "trolled";
	private static string SHORT_CHANGED = "short_changed";
	/// <summary>
	/// DebugUnlockAll walks this list, so an achievement missing from it is not unlocked by that
	/// call.
	/// </summary>
	private static string[] AchievementNames = new string[] {
		TOO_EASY,
		BOOKED1,
		BOOKED2,
		BOOKED3,
		BOOKED4,
		WHAT_A_KNIGHTMARE,
		ELITE_KNIGHTHOOD,
		DECKED_OUT,
		HARD_HEADED,
		TOO_HARD,
		CARDED,
		PASSING_GRADES,
		CHICKEN,
		DAVY_JONES_LOCKER,
		TROLLED,
		SHORT_CHANGED
	};
	
	/// <summary>
	/// The outer null test skips the lock once an instance exists; the inner test stops two threads
	/// that both passed the outer test from each creating one.
	/// </summary>
	public static AchievementUnlocker Instance {
		get {
			if (_instance == null) {
				lock(_lock) {
					if (_instance == null) {
						_instance = new AchievementUnlocker();
					}
				}
			}
			
			return _instance;
		}
	}
	
	/// <summary>
	/// Each name not yet at full status triggers a save, a tracking event and a platform call
	/// inside UnlockAchievement.
	/// </summary>
	public void DebugUnlockAll() {
		
		for (int achievementIndex = 0; achievementIndex < AchievementNames.Length; achievementIndex++) {
			UnlockAchievement(AchievementNames[achievementIndex], 0, 0);
		}
	}
	
	/// <summary>
	/// Call at level start so the chicken check in LevelCompleted sees only this level's spawns and
	/// kills.
	/// </summary>
	public void NewLevel() {
		cockatriceDeathCount = 0;
		cockatriceSpawnCount = 0;
	}
	
	public void SpawnedCockatrice() {
		cockatriceSpawnCount++;
	}
	
	public void KilledCockatrice() {
		cockatriceDeathCount++;
	}
	
	/// <summary>
	/// Writes inventory status directly and sends with the true flag, without Save or TrackEvent,
	/// so it can be repeated to resync the platform with saved progress.
	/// </summary>
	public void ValidateAchievements() {
		Logger.Log("Validating achievements...");
		GameProgression gp = GameProgression.Instance;
		
		// too easy
		if (gp.IsLevelCompleted(0,0)) {
			PlatformTools.Instance.SetAchievementProgress(TOO_EASY, 1.0f, true);
			InventoryManager.Instance.SetAchievementStatus(TOO_EASY, 1.0f);
		}
		
		// hard headed
		if (gp.IsLevelCompleted(1, 0)) {
			PlatformTools.Instance.SetAchievementProgress(HARD_HEADED, 1.0f, true);
			InventoryManager.Instance.SetAchievementStatus(HARD_HEADED, 1.0f);
		}
		
		// booked achievements
		
		if (GetWorldCompletedCount(0) == GameProgression.LEVELS_PER_WORLD) {
			PlatformTools.Instance.SetAchievementProgress(BOOKED1, 1.0f, true);
			InventoryManager.Instance.SetAchievementStatus(BOOKED1, 1.0f);
		}
		
		if (GetWorldCompletedCount(1) == GameProgression.LEVELS_PER_WORLD) {
			PlatformTools.Instance.SetAchievementProgress(BOOKED2, 1.0f, true);
			InventoryManager.Instance.SetAchievementStatus(BOOKED2, 1.0f);
		}
		
		if (GetWorldCompletedCount(2) == GameProgression.LEVELS_PER_WORLD) {
			PlatformTools.Instance.SetAchievementProgress(BOOKED3, 1.0f, true);
			InventoryManager.Instance.SetAchievementStatus(BOOKED3, 1.0f);
		}
		
		if (GetWorldCompletedCount(3) == GameProgression.LEVELS_PER_WORLD) {
			PlatformTools.Instance.SetAchievementProgress(BOOKED4, 1.0f, true);
			InventoryManager.Instance.SetAchievementStatus(BOOKED4, 1.0f);
		}
		
		// what a knightware
		if (
			gp.IsLevelCompleted(0, GameProgression.KNIGHTMARE_LEVEL_INDEX) ||
			gp.IsLevelCompleted(1, GameProgression.KNIGHTMARE_LEVEL_INDEX) ||
			gp.IsLevelCompleted(2, GameProgression.KNIGHTMARE_LEVEL_INDEX) ||
			gp.IsLevelCompleted(3, GameProgression.KNIGHTMARE_LEVEL_INDEX)
			) {
			
			PlatformTools.Instance.SetAchievementProgress(WHAT_A_KNIGHTMARE, 1.0f, true);
			InventoryManager.Instance.SetAchievementStatus(WHAT_A_KNIGHTMARE, 1.0f);
		}
		
		// TOO_HARD depends only on the knightmare level of world index 3.
		if (gp.IsLevelCompleted(3, GameProgression.KNIGHTMARE_LEVEL_INDEX)) {
			PlatformTools.Instance.SetAchievementProgress(TOO_HARD, 1.0f, true);
			InventoryManager.Instance.SetAchievementStatus(TOO_HARD, 1.0f);
		}
		
		// knighthood
		int sRankCount = GetSRankCount();
		// 52 S ranks, counted over every world with knightmare levels included (see
		// GetSRankCount).
		int sRanksNeededForSRank = 52;
		
		if (sRankCount >= sRanksNeededForSRank) {
			PlatformTools.Instance.SetAchievementProgress(ELITE_KNIGHTHOOD, 1.0f, true);
			InventoryManager.Instance.SetAchievementStatus(ELITE_KNIGHTHOOD, 1.0f);
		}
		
		// passing grades
		int aRankCount = GetARankCount();
		int aRanksNeededForARank = 24;
		
		// At or below 24 the progress is aRankCount/24, e.g. 6 gives 0.25 and a count of 0 writes
		// 0; the equality case sends exactly 1.0.
		if (aRankCount <= aRanksNeededForARank) {
			float progress = aRankCount == aRanksNeededForARank ? 1.0f : (float)aRankCount / (float)aRanksNeededForARank;
			PlatformTools.Instance.SetAchievementProgress(PASSING_GRADES, progress, true);
			InventoryManager.Instance.SetAchievementStatus(PASSING_GRADES, progress);
		} else {
			// show completion for already passing players
			PlatformTools.Instance.SetAchievementProgress(PASSING_GRADES, 1.0f, true);
			InventoryManager.Instance.SetAchievementStatus(PASSING_GRADES, 1.0f);
		}
		
		// decked out
		int cardCount = GetCardCount();
		// One collected secret earns CARDED and 52 earn DECKED_OUT, both from the same
		// GetCardCount total.
		if (cardCount > 0) {
			PlatformTools.Instance.SetAchievementProgress(CARDED, 1.0f, true);
			InventoryManager.Instance.SetAchievementStatus(CARDED, 1.0f);
		}
		
		int cardsNeededForDeckOut = 52;
		if (cardCount >= cardsNeededForDeckOut) {
			PlatformTools.Instance.SetAchievementProgress(DECKED_OUT, 1.0f, true);
			InventoryManager.Instance.SetAchievementStatus(DECKED_OUT, 1.0f);
		}
		
		// trolled
		if (gp.IsLevelSecretCollected(3, 9)) {
			PlatformTools.Instance.SetAchievementProgress(TROLLED, 1.0f, true);
			InventoryManager.Instance.SetAchievementStatus(TROLLED, 1.0f);
		}
		
		// chicken
		if (InventoryManager.Instance.GetAchievementStatus(CHICKEN) > 0.0f) {
			PlatformTools.Instance.SetAchievementProgress(CHICKEN, 1.0f, true);
		}
		
		// got the locker
		if (InventoryManager.Instance.GetAchievementStatus(DAVY_JONES_LOCKER) > 0.0f) {
			PlatformTools.Instance.SetAchievementProgress(DAVY_JONES_LOCKER, 1.0f, true);
		}
		
		// short-changed
		if (InventoryManager.Instance.GetAchievementStatus(SHORT_CHANGED) > 0.0f) {
			PlatformTools.Instance.SetAchievementProgress(SHORT_CHANGED, 1.0f, true);
		}
	}
	
	/// <summary>
	/// Results count only when they improve on stored progress, and the counters used here don't
	/// yet include this run, so each adds 1 for it.
	/// </summary>
	public void LevelCompleted(int world, int level, int coinCount, bool gotCard, GameProgression.Rank rank) {
		GameProgression gp = GameProgression.Instance;
		
		// too easy
		if (world == 0 && level == 0 && !gp.IsLevelCompleted(world, level)) {
			UnlockAchievement(TOO_EASY, world, level);			
		}
		
		// hard headed
		else if (world == 1 && level == 0 && !gp.IsLevelCompleted(world, level)) {
			UnlockAchievement(HARD_HEADED, world, level);
		}
		
		// booked (complete one world)
		if (
			!gp.IsLevelCompleted(world, level) &&
			!gp.IsKnightmareLevel(world, level) &&
			GetWorldCompletedCount(world) == 11
			) {
			
			if (world == 0) {
				UnlockAchievement(BOOKED1, world, level);
				
			} else if (world == 1) {
				UnlockAchievement(BOOKED2, world, level);
				
			} else if (world == 2) {
				UnlockAchievement(BOOKED3, world, level);
				
			} else if (world == 3) {
				UnlockAchievement(BOOKED4, world, level);
			}
		}
		
		// what a knightmare
		if (!gp.IsLevelCompleted(world, level) && gp.IsKnightmareLevel(world, level)) {
			// Counts knightmares completed before this one; zero means this is the player's first.
			int knightmaresCompleted = 0;
			for (int ii = 0; ii < GameProgression.WORLD_COUNT; ii++) {
				if (gp.IsLevelCompleted(ii, GameProgression.KNIGHTMARE_LEVEL_INDEX)) {
					knightmaresCompleted++;
				}
			}
			
			if (knightmaresCompleted == 0) {
				UnlockAchievement(WHAT_A_KNIGHTMARE, world, level);
			}
			
			if (world == 3) { // achievement for completing the girl level
				UnlockAchievement(TOO_HARD, world, level);
			}
		}
		
		// what knighthood?
		bool gotSRank = rank == GameProgression.Rank.S && gp.GetLevelRank(world, level) != GameProgression.Rank.S;
		bool gotARank = rank == GameProgression.Rank.A && gp.GetLevelRank(world, level) != GameProgression.Rank.A && gp.GetLevelRank(world, level) != GameProgression.Rank.S;
		   
		if (gotSRank) {
			// The +1 counts this level, whose stored rank is not yet S, so GetSRankCount misses
			// it.
			int sRankCount = GetSRankCount() + 1;
			int sRanksNeededForSRank = 52;
			
			if (sRankCount >= sRanksNeededForSRank) {
				UnlockAchievement(ELITE_KNIGHTHOOD, world, level);
			}
		}
		
		// passing grades; an S on a level already graded A was counted before
		if (gotARank || (gotSRank && gp.GetLevelRank(world, level) != GameProgression.Rank.A)) {			
			// E.g. 23 stored A-or-S levels plus this one gives 24, progress 1.0, which
			// SetAchievementProgress turns into a full unlock; past 24 no progress is sent.
			int aRankCount = GetARankCount() + 1;
			int aRanksNeededForARank = 24;
			
			if (aRankCount <= aRanksNeededForARank) {
				SetAchievementProgress(PASSING_GRADES, aRankCount == aRanksNeededForARank ? 1.0f : (float)aRankCount / (float)aRanksNeededForARank, world, level);
			}
		}
		
		// decked out
		if (gotCard && !gp.IsLevelSecretCollected(world, level)) {
			int cardCount = GetCardCount() + 1;
			if (cardCount == 1) {
				UnlockAchievement(CARDED, world, level);
				   
			} else {
				int cardsNeededForDeckOut = 52;
				if (cardCount >= cardsNeededForDeckOut) {
					UnlockAchievement(DECKED_OUT, world, level);
				}
			}
			
			// trolled
			if (world == 3 && level == 9) {
				UnlockAchievement(TROLLED, world, level);
			}
		}
		
		// short-changed
		if (coinCount == 0) {
			UnlockAchievement(SHORT_CHANGED, world, level);
		}
		
		// scaredy cat
		if (cockatriceSpawnCount > 0 && cockatriceDeathCount == 0) {
			UnlockAchievement(CHICKEN, world, level);
		}
	}
	
	public void UnlockDavyJonesLocker() {
		int w, l;
		// The caller gives no level, so the current world and level come from GameProgression.
		GameProgression.Instance.GetCurrentWorldAndLevelNumber(out w, out l);
		UnlockAchievement(DAVY_JONES_LOCKER, w, l);
	}
	
	/// <summary>
	/// Returns early once status is 1.0 or more, so repeat calls cause no extra save, tracking
	/// event or platform call; otherwise saves status 1.0, logs an event tagged with the loaded
	/// scene name, then reports with the false flag.
	/// </summary>
	private void UnlockAchievement(string name, int world, int level) {
		float alreadyUnlocked = InventoryManager.Instance.GetAchievementStatus(name);
		if (alreadyUnlocked >= 1.0f) {
			// drops out if already unlocked
			return;
		}
		string currentLevelName = Application.loadedLevelName;
		
		InventoryManager.Instance.SetAchievementStatus(name, 1.0f);
		InventoryManager.Instance.Save();
		PlatformTools.Instance.TrackEvent("Achievements", name, currentLevelName, 1);
		PlatformTools.Instance.SetAchievementProgress(name, 1.0f, false);
	}
	
	/// <summary>
	/// Progress of 1.0 or more goes through the full unlock; partial progress is saved and sent
	/// without a tracking event.
	/// </summary>
	private void SetAchievementProgress(string name, float progress, int world, int level) {
		if (progress >= 1.0f) {
			// unlock then
			UnlockAchievement(name, world, level);
			
		} else {
			InventoryManager.Instance.SetAchievementStatus(name, progress);
			InventoryManager.Instance.Save();
			PlatformTools.Instance.SetAchievementProgress(name, progress, false);
		}
	}
	
	/// <summary>
	/// Counts completed levels at indices 0 to LEVELS_PER_WORLD-1 of one world, with no separate
	/// knightmare step as the rank and card counters have.
	/// </summary>
	private int GetWorldCompletedCount(int world) {
		int count = 0;
		GameProgression gp = GameProgression.Instance;
		for (int ii = 0; ii < GameProgression.LEVELS_PER_WORLD; ii++) {
			if (gp.IsLevelCompleted(world, ii)) {
				count++;
			}
		}
		
		return count;
	}
	
	/// <summary>
	/// Counts S ranks over the regular indices of every world plus each world's knightmare index.
	/// </summary>
	private int GetSRankCount() {
		int count = 0;
		GameProgression gp = GameProgression.Instance;
		for (int world = 0; world < GameProgression.WORLD_COUNT; world++) {
			for (int level = 0; level < GameProgression.LEVELS_PER_WORLD; level++) {
				if (gp.GetLevelRank(world, level) == GameProgression.Rank.S) {
					count++;
				}
			}
			
			// account for knightware
			if (gp.GetLevelRank(world, GameProgression.KNIGHTMARE_LEVEL_INDEX) == GameProgression.Rank.S) {
				count++;
			}
		}
		
		return count;
	}
	
	/// <summary>
	/// An S also counts, so this tallies levels ranked A or better, regular and knightmare alike.
	/// </summary>
	private int GetARankCount() {
		int count = 0;
		GameProgression gp = GameProgression.Instance;
		for (int world = 0; world < GameProgression.WORLD_COUNT; world++) {
			for (int level = 0; level < GameProgression.LEVELS_PER_WORLD; level++) {
				if (
					gp.GetLevelRank(world, level) == GameProgression.Rank.A ||
					gp.GetLevelRank(world, level) == GameProgression.Rank.S
					) {
					count++;
				}
			}
			
			// account for knightmares
			if (
				gp.GetLevelRank(world, GameProgression.KNIGHTMARE_LEVEL_INDEX) == GameProgression.Rank.A ||
				gp.GetLevelRank(world, GameProgression.KNIGHTMARE_LEVEL_INDEX) == GameProgression.Rank.S
				) {
				count++;
			}
		}
		
		return count;
	}
	
	/// <summary>
	/// One per level whose secret is collected, regular and knightmare; this is the total CARDED
	/// and DECKED_OUT are measured against.
	/// </summary>
	private int GetCardCount() {
		int count = 0;
		GameProgression gp = GameProgression.Instance;
		for (int world = 0; world < GameProgression.WORLD_COUNT; world++) {
			for (int level = 0; level < GameProgression.LEVELS_PER_WORLD; level++) {
				if (gp.IsLevelSecretCollected(world, level)) {
					count++;
				}
			}
			
			// account for knightmares
			if (gp.IsLevelSecretCollected(world, GameProgression.KNIGHTMARE_LEVEL_INDEX)) {
				count++;
			}
		}
		
		return count;
	}
}
