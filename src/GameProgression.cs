/*
 * Tracks the player's progress through four worlds, each with twelve regular levels plus one
 * Knightmare level, and runs scene changes. The public GoTo methods record analytics and then call
 * GoToLevel, which starts the LoadLevel coroutine; loadInProgress makes new load requests be
 * ignored until that coroutine finishes. Progress is stored in InventoryManager by scene index.
 * CalculateSceneIndex and CalculateWorldLevel convert between scene indices, gameplay indices
 * (scene index minus 6) and (world, level) pairs. CompleteLevel records a result and calls
 * UnlockLevels, which opens levels from the saved completions and ranks, subject to
 * MasterOfUnlocking's special locks.
 */
using UnityEngine;
using AdventureTime;
using System;
using System.Collections;

public class GameProgression : MonoBehaviour
{
	public const int WORLD_COUNT = 4;
	public const int LEVELS_PER_SET = 4;
	/// <summary>
	/// Evaluates to 12 / 4 = 3 sets of four levels. C# allows LEVELS_PER_WORLD to be used before
	/// its declaration because constants are resolved by value.
	/// </summary>
	public const int SETS_PER_WORLD = (LEVELS_PER_WORLD / LEVELS_PER_SET);
	public const int LEVELS_PER_WORLD = 12; //Knightmare is special.
	/// <summary>
	/// Level number 12 is one past the regular levels 0..11 and stands for a world's Knightmare in
	/// the (world, level) pairs used by CalculateSceneIndex and CalculateWorldLevel.
	/// </summary>
	public const int KNIGHTMARE_LEVEL_INDEX = LEVELS_PER_WORLD;

	/// <summary>
	/// Values are build scene indices. Menus are 0..5, Level1_1 is 6 and gameplay scenes follow in
	/// order, so Nightmare_1 = 38 + 10 + 6 = 54, and CalculateSceneIndex puts the four Knightmare
	/// scenes at 54..57.
	/// </summary>
	public enum Levels
	{
		Startup = 0,
		Title,
		LevelSelect,
		Store,
		Cards,
		Achievements,
		
		Level1_1, //6
		Level_Underwater1 = 17,
		
		Level_Autoplay = 38,
		Level_Underwater2 = Level_Autoplay + 10,

		Nightmare_1 = Level_Underwater2 + 6, 
	};
	
	/// <summary>
	/// Awake overwrites this with whichever component wakes last, and the Instance getter creates
	/// one on demand.
	/// </summary>
	static volatile GameProgression _instance;
	public static GameProgression Instance {
		get {
			// When no GameProgression exists, a new GameObject gets one. AddComponent runs Awake,
			// which assigns _instance and marks the object DontDestroyOnLoad; DebugEquipment then
			// grants starter gear and unlocks world 0.
			if (_instance == null) {
				Logger.Log("Allocating debug game progression!!");
				GameObject gameProgressionObj = new GameObject("debugGameProgression");
				_instance = gameProgressionObj.AddComponent<GameProgression>();
				_instance.GetComponent<GameProgression>().DebugEquipment();
			}
			return _instance;
		}
	}

	CameraTransitionController transitionCamera;
	MusicController musicController;
	
	/// <summary>
	/// Set by GoToLevel(world, index), NewGame (-1) and ContinueGame; it is not derived from the
	/// loaded scene.
	/// </summary>
	int currentWorld;
	public int CurrentWorld {
		get { return currentWorld; }
	}

	/// <summary>
	/// True from the start of LoadLevel until its last step. While it is set, GoToLevel refuses new
	/// loads and IsGameRunning reports false.
	/// </summary>
	bool loadInProgress;
	/// <summary>
	/// Time.time when the last load finished. CompleteLevel subtracts it to report whole seconds
	/// spent in the level.
	/// </summary>
	float lastLevelChangeTime;
	/// <summary>
	/// Limits death analytics to one event pair per loaded scene; LoadLevel clears it.
	/// </summary>
	bool loggedDeathAlready;
	int previousLevel;
	
	/// <summary>
	/// Set by ScheduleGraphicsQualityChange and consumed by LoadLevel while the loading screen is
	/// up, so the quality switch happens between scenes.
	/// </summary>
	bool qualityChangePending;
	PlatformTools.GraphicsQuality quality;

	/// <summary>
	/// Counts at most one death per scene load (see PlayerDeath). ResetLevel keeps it, so it totals
	/// retries of the same level until a title, level-select or next-level transition zeroes it.
	/// </summary>
	int currentLevelDeaths;
	public int CurrentLevelDeaths {
		get { return currentLevelDeaths; }
	}

	bool tutorialShown;
	public bool TutorialShown {
		get { return tutorialShown;	}
		set { tutorialShown = value; }
	}
	
	/// <summary>
	/// Zero means no override. Any other value makes LoadLevel show that text entry instead of the
	/// world/level title, and LoadLevel clears it at the end of the load.
	/// </summary>
	int loadingTextOverride;

	/// <summary>
	/// Stored in InventoryManager as the int value 0..3. UnlockLevels treats A and S as earning a
	/// card.
	/// </summary>
	public enum Rank
	{
		C=0, B, A, S
	}

	public enum LoadingTextOverrides
	{
		/// <summary>
		/// LoadLevel treats a loadingTextOverride of zero as no override, so real entries need
		/// non-zero values.
		/// </summary>
		Intro1=1, //Start at 1 for this.
	}
	
	void Awake () 
	{
		// A GameProgression placed in a scene replaces any earlier instance. DontDestroyOnLoad
		// keeps it, and its running LoadLevel coroutine, alive across Application.LoadLevel.
		_instance = this;
		DontDestroyOnLoad(gameObject);
		loadingTextOverride = 0;
		Application.backgroundLoadingPriority = ThreadPriority.High;
	}
	
	// Use this for initialization
	void Start () 
	{
		// Both controllers are optional. LoadLevel checks them for null and, without a transition
		// camera, falls back to a plain loading screen with no iris.
		if (transitionCamera == null)
		{
			GameObject transitionObj = GameObject.Find("TransitionCamera");
			if (transitionObj)
			{
				transitionCamera = transitionObj.GetComponent<CameraTransitionController>();
			}
		}
		
		if (musicController == null)
		{
			GameObject musicObj = GameObject.Find("Music Controller");
			if (musicObj)
			{
				musicController = musicObj.GetComponent<MusicController>();
			}
		}
		
		loadInProgress = false;
		loggedDeathAlready = false;

		previousLevel = 0;
	}

	/// <summary>
	/// Gives the lazily created instance starter equipment and opens world 0 so a level can be
	/// played.
	/// </summary>
	public void DebugEquipment()
	{
		InventoryManager.Instance.SetOwned("helm_feathered", true);
		InventoryManager.Instance.SetOwned("default_sword", true);
		InventoryManager.Instance.SetOwned("default_shield", true);

		PlatformTools.Instance.SetLightingQuality( PlatformTools.LightingQuality.Normal );

		InventoryManager.Instance.SetWorldLock(0, false);
		UnlockLevels(0);	
	}

	public void NewGame()
	{
		// Reset runs first, so the unlocks and ownership flags below are applied to the cleared
		// inventory.
		InventoryManager.Instance.Reset();

		InventoryManager.Instance.SetWorldLock(0, false);
		UnlockLevels(0);	

		//default equipment state.
		InventoryManager.Instance.SetOwned("helm_feathered", true );
		InventoryManager.Instance.SetOwned("default_head", false );
		InventoryManager.Instance.SetOwned("default_body", true );
		InventoryManager.Instance.SetOwned("shield_wooden", false );
		InventoryManager.Instance.SetOwned("weapon_wooden_sword", false );

		// -1 marks that no world has been chosen yet; GoToLevel(world, index) sets a real one.
		currentWorld = -1;
		lastLevelChangeTime = 0;
	}
	
	/// <summary>
	/// Resumes a saved game. It picks currentWorld from the completed worlds (IsWorldCompleted
	/// needs all twelve regular levels), refreshes unlocks in all four worlds (UnlockLevels skips
	/// locked ones) and defers the saved graphics quality to the next load.
	/// </summary>
	public void ContinueGame()
	{
		if( !InventoryManager.Instance.GetOwned("shield_wooden") )
		{
			InventoryManager.Instance.SetOwned("shield_wooden", false );
		}
		if( !InventoryManager.Instance.GetOwned("weapon_wooden_sword") )
		{
			InventoryManager.Instance.SetOwned("weapon_wooden_sword", false );
		}
		
		currentWorld = 0;
		lastLevelChangeTime = 0;

		//Let them get farther along as more stuff gets beaten.
		if(IsWorldCompleted(3))	
			currentWorld = 3;
		else if(IsWorldCompleted(2))	
			currentWorld = 3;
		else if(IsWorldCompleted(1))	
			currentWorld = 2;
		else if(IsWorldCompleted(0))	
			currentWorld = 1;

		UnlockLevels(0);	
		UnlockLevels(1);	
		UnlockLevels(2);	
		UnlockLevels(3);	

		ScheduleGraphicsQualityChange( InventoryManager.Instance.GetGraphicsQuality() );
	}
	
	public void GoToTitle()
	{
		PlatformTools.Instance.TrackPageView("/Title");
		GoToLevel( (int)Levels.Title );
		// The load runs later in a coroutine, so these resets take effect before the new scene
		// appears.
		currentLevelDeaths=0;
		tutorialShown = false;
	}
	
	public void GoToLevelSelect()
	{
		PlatformTools.Instance.TrackPageView("/LevelSelect");
		GoToLevel( (int)Levels.LevelSelect );
		currentLevelDeaths=0;
		tutorialShown = false;
	}

	public void GoToStore()
	{
		PlatformTools.Instance.TrackPageView("/Store");
		GoToLevel( (int)Levels.Store );
	}
	
	public void GoToCards()
	{
		PlatformTools.Instance.TrackPageView("/Cards");
		GoToLevel( (int)Levels.Cards );
	}
	
	public void GoToAchievements()
	{
		PlatformTools.Instance.TrackPageView("/Achievements");
		GoToLevel( (int)Levels.Achievements);	
	}

	public void GoToAutoPlay()
	{
		PlatformTools.Instance.TrackPageView("/IntroAutoPlay");
		// LoadLevel shows this intro text entry instead of a world/level title and waits for a
		// play press.
		loadingTextOverride = (int)LoadingTextOverrides.Intro1; 
		GoToLevel( (int)Levels.Level_Autoplay );	
	}

	public int GetCurrentScene()
	{
		return Application.loadedLevel;
	}

	public int GetCurrentLevelIndex() 
	{
		// Scene index minus 6. Menus give -6..-1, Level1_1 gives 0 and Knightmare scenes give
		// 48..51, which matches CalculateWorldLevel's input.
		return (Application.loadedLevel-(int)Levels.Level1_1);
	}

	public bool IsGameRunning()
	{
		bool isRunning = false;
		
		if( GetCurrentLevelIndex() >= 0 && !loadInProgress )
		{
			isRunning = true;
		}
		
		return isRunning;
	}

	/// <summary>
	/// Takes a gameplay index, not a scene index; for example, 27 gives world 2.
	/// </summary>
	public int GetLevelWorld( int level )
	{
		int worldIndex;
		int levelIndex;//placeholder.
		CalculateWorldLevel( level, out worldIndex, out levelIndex );
		return worldIndex;
	}

	public void GetCurrentWorldAndLevelNumber( out int worldIndex, out int levelIndex )
	{
		CalculateWorldLevel(GetCurrentLevelIndex(), out worldIndex, out levelIndex);
	}

	/// <summary>
	/// Returns false for worlds without a special item, because GetSpecialItemName returns null
	/// outside 0..3.
	/// </summary>
	public bool OwnsSpecialItem(int worldIndex)
	{
		bool ownsItem = false;
		string itemName = GetSpecialItemName(worldIndex);
		if (itemName != null)
		{
			ownsItem = InventoryManager.Instance.GetOwned(itemName);
		}
		return ownsItem;
	}

	public string GetSpecialItemName( int worldIndex )
	{
		string specialItem = null;
		switch( worldIndex )
		{
			case 0:
				specialItem = "body_knightmare";
				break;
			case 1:
				specialItem = "helm_knightmare";
				break;
			case 2:
				specialItem = "weapon_knightmare";
				break;
			case 3:
				specialItem = "shield_knightmare";
				break;
		}
		
		return specialItem;
	}

	/// <summary>
	/// Records results for the scene now loaded, keyed by Application.loadedLevel, so it must run
	/// before the next load replaces that scene.
	/// </summary>
	public void CompleteLevel( bool allCoinsCollected, bool secretCollected, int points, Rank rank )
	{
		int index = GetCurrentLevelIndex();
		
		int levelIndex; //placeholder.
		int worldIndex; 
		CalculateWorldLevel(index, out worldIndex, out levelIndex);
		
		InventoryManager inventory = InventoryManager.Instance;
		inventory.SetLevelCompleted( Application.loadedLevel, true ); 
		
		if( allCoinsCollected ) 
		{
			inventory.SetLevelCoinsCollected( Application.loadedLevel, true );
		}
		if( secretCollected ) 
		{
			inventory.SetLevelSecret( Application.loadedLevel, true );
			// The world's special item is granted when it is not yet owned and every level 0..12
			// of the world, Knightmare included, has its secret. The check runs after this level's
			// secret is stored, so this level counts.
			if ( !OwnsSpecialItem(worldIndex) && GetAllCardsCollected( worldIndex ) )
			{
				string specialItemName = GetSpecialItemName( worldIndex );
				if ( specialItemName != null )
				{
					inventory.SetOwned( specialItemName, false );
				}
			}
		}

		int currentBestScore = inventory.GetLevelScore( Application.loadedLevel );
		// Score and rank are saved only together with a new best. For example, a best of 1200 and
		// points of 1500 store 1500 with this rank and award the 300 difference; an equal or lower
		// score keeps the old rank.
		if( points > currentBestScore )
		{
			inventory.SetLevelScore( Application.loadedLevel, points );
			inventory.SetLevelRank( Application.loadedLevel, (int)rank );
			
			int scoreImprovement = points - currentBestScore;
			if( scoreImprovement > 0 )
			{
				PlatformTools.Instance.AwardPoints( scoreImprovement );
			}
		}
		
		// Item tied to this level by MasterOfUnlocking. SetOwned is called only when the item is
		// not already equipped.
		string keepItem = MasterOfUnlocking.Instance.GetAwardItem( worldIndex, levelIndex );
		if( keepItem != null && !inventory.GetEquipped( keepItem ) ) 
		{
			inventory.SetOwned( keepItem, false );
		}

		string levelName = Application.loadedLevelName;
		// Time since the load finished, truncated to whole seconds.
		PlatformTools.Instance.TrackEvent("Levels", "Completed", levelName, (int)(Time.time-lastLevelChangeTime) );
		
		// Completing a level may open the next level or the Knightmare. The next world is
		// refreshed too, but UnlockLevels does nothing while that world is locked; world 3 has no
		// next world.
		UnlockLevels(worldIndex);
		if( worldIndex+1 < WORLD_COUNT )
		{
			UnlockLevels(worldIndex+1);
		}
	}

	/// <summary>
	/// Advances one scene only within the regular levels. From level 11 or the Knightmare (12), the
	/// test levelIndex+1 &lt; 12 fails and the player goes to level select; the same happens when
	/// the next scene is locked or its item requirements are unmet.
	/// </summary>
	public void GoToNextLevel()
	{
		int worldIndex = 0;
		int levelIndex = 0;
		GetCurrentWorldAndLevelNumber( out worldIndex, out levelIndex );
		
		if( (levelIndex+1) < LEVELS_PER_WORLD && !InventoryManager.Instance.GetLevelLocked(Application.loadedLevel+1) )
		{
			//Only continue when the next level's item requirements are met.
			string missing;
			if( MasterOfUnlocking.Instance.ItemRequirementsMet( worldIndex, levelIndex+1, out missing ) )
			{
				GoToLevel( Application.loadedLevel+1 );
			}
			else {
				GoToLevelSelect();
			}
		}
		else {
			GoToLevelSelect();
		}	
		
		currentLevelDeaths = 0;
		tutorialShown = false;
	}
	
	public void ScheduleGraphicsQualityChange( PlatformTools.GraphicsQuality newQuality ) 
	{
		quality = newQuality;
		qualityChangePending = true;
	}

	public bool LoadInProgress()
	{
		return loadInProgress;
	}


	/// <summary>
	/// When leaving the title screen, time stops only after the loading screen is shown; when
	/// leaving any other scene, it stops before the iris-out.
	/// </summary>
	private bool StopTimeBeforeIris( int currentSceneIndex )
	{
		return ( currentSceneIndex != (int)Levels.Title );
	}

	/// <summary>
	/// Leaving the startup scene skips the iris-out.
	/// </summary>
	private bool IrisOutOnLoad( int currentSceneIndex )
	{
		return ( currentSceneIndex != (int)Levels.Startup );
	}
	
	/// <summary>
	/// Coroutine that changes scene in a fixed order: freeze time, end music, iris out, show
	/// loading, apply pending quality, show the title text, reset input, then load. Afterwards it
	/// unloads unused assets, waits for a play press on gameplay or overridden loads, restores the
	/// time scale and irises in. Start it only through GoToLevel so loadInProgress prevents
	/// overlapping loads.
	/// </summary>
	public IEnumerator LoadLevel(int index) 
	{
		Logger.Log("Loading level async: " + index);
		loadInProgress = true;
		
		if ( StopTimeBeforeIris(Application.loadedLevel) )
		{
			Time.timeScale = 0.0f;
		}

		if(musicController)
		{
			musicController.EndMusic( Application.loadedLevel, index );
		}

		PlatformTools.Instance.HideNotes();

		//WE'RE OFF!
		if ( IrisOutOnLoad(Application.loadedLevel) && transitionCamera != null) 
		{
			transitionCamera.IrisOut();
			// Waits frame by frame until the iris-out finishes before loading begins.
			while ( transitionCamera.Animating )
			{
				yield return null;
			}
		}

		PlatformTools.Instance.ShowLoading();
		
		if ( !StopTimeBeforeIris(Application.loadedLevel) )
		{
			Time.timeScale = 0.0f;
		}

		if( qualityChangePending )
		{
			PlatformTools.Instance.SetGraphicsQuality(quality);
			qualityChangePending = false;
			
		}

		// Scene indices from Level1_1 (6) upward count as gameplay, Knightmares included.
		bool loadingGameplayLevel = (index >= (int)Levels.Level1_1);
		
		if(loadingTextOverride != 0)
		{
			PlatformTools.Instance.ShowTextDisplay(-1, loadingTextOverride);	
		}
		else if(loadingGameplayLevel)
		{
			int worldIndex;
			int levelIndex;
			// For example, scene 21 gives gameplay index 15, which is world 1, level 3.
			CalculateWorldLevel(index - (int)Levels.Level1_1, out worldIndex, out levelIndex);
			PlatformTools.Instance.ShowTextDisplay(worldIndex, levelIndex);
		}
		
		//Reset Input.
		InputManager.Instance.Reset();
		AchievementUnlocker.Instance.NewLevel();
		
		// Synchronous load; the scene switch completes at the end of this frame.
		Application.LoadLevel(index);
		Logger.Log("Loaded!");

		// Points gravity straight down while keeping its strength, overriding any direction a
		// previous scene set.
		Physics.gravity = -Vector3.up * Physics.gravity.magnitude;
		
		//give the level a frame to finish pseudo-initialization.
		yield return null;
		
		PlatformTools.Instance.PostLoadOptimize();
		
		if(musicController)
		{
			musicController.LoadMusic(index);
		}

		if (transitionCamera != null) 
		{
			yield return null;
			// Frees assets left by the previous scene before the player sees the new one; the
			// coroutine resumes once unloading completes.
			yield return Resources.UnloadUnusedAssets();
			System.GC.Collect();

			PlatformTools.Instance.HideLoading();

			// Gameplay scenes and overridden intros wait on a play button; menus go straight to
			// music and the iris-in.
			if( loadingGameplayLevel || loadingTextOverride != 0 )
			{
				transitionCamera.ShowPlayButton();
				//Wait until they hit play.
				while(!Input.GetMouseButtonDown(0) && !InputManager.Instance.GetTriggered(InputManager.KeyType.Button1))
				{
					yield return null;
				}
				transitionCamera.HidePlayButton();

				PlatformTools.Instance.HideTextDisplay();
			}
			
			if(musicController)
			{
				musicController.StartMusic();
			}
			
			// Scenes with a Game Flow Controller set their own time scale; all others resume at 1.
			float timeScale = 1.0f;
			GameObject gameFlowController = GameObject.Find("Game Flow Controller");
			if (gameFlowController)
			{
				GameFlowController controller = gameFlowController.GetComponent<GameFlowController>();
				if (controller)
				{
					timeScale = controller.TimeScale;
				}
			}

			Time.timeScale = timeScale;
			
			transitionCamera.IrisIn();
			while ( transitionCamera.Animating )
			{
				yield return null;
			}
		}
		else {
			// Without a transition camera there is no asset unload, play prompt, iris or music
			// restart.
			Time.timeScale = 1.0f;	
			PlatformTools.Instance.HideLoading();
		}
		
		// Level timing for CompleteLevel starts after the iris-in, so the transition itself is not
		// counted.
		lastLevelChangeTime = Time.time;
		
		loadInProgress = false;
		
		loggedDeathAlready = false;
		loadingTextOverride = 0; //reset.
	}

	public void GoToPreviousLevel()
	{
		GoToLevel(previousLevel);
	}

	public void ClearPreviousLevel()
	{
		// Makes GoToPreviousLevel return to level select.
		previousLevel = (int)Levels.LevelSelect;
	}

	public int GetPreviousSceneIndex()
	{
		return previousLevel;
	}

	/// <summary>
	/// Ignored while a load runs, so two coroutines cannot start at once. previousLevel is recorded
	/// only for accepted requests.
	/// </summary>
	public void GoToLevel(int index)
	{
		if(!loadInProgress)
		{
			previousLevel = Application.loadedLevel;
			PlatformTools.Instance.DispatchTrackedEvents();
			Logger.Log("Preparing to load async: " + index);
			StartCoroutine( LoadLevel(index) );
		}
	}
	
	public void GoToLevel(int world, int index)
	{
		currentWorld = world;
		// The page view names the scene being left, because the new one has not started loading
		// yet.
		string levelName = Application.loadedLevelName;
		PlatformTools.Instance.TrackPageView( levelName );
		
		GoToLevel( CalculateSceneIndex(world, index) );
	}
	
	/// <summary>
	/// Grants an item, with "weapon" and "shield" standing for the wooden sword and shield, then
	/// asks the current screen to move on. SendMessage with DontRequireReceiver does nothing if no
	/// object has the method.
	/// </summary>
	public void EquipAndContinue( string item )
	{
		if( item == "weapon" )
		{
			InventoryManager.Instance.SetOwned("weapon_wooden_sword", true);
		}
		else if (item == "shield" )
		{
			InventoryManager.Instance.SetOwned("shield_wooden", true);
		}
		else {
			InventoryManager.Instance.SetOwned(item, true);
		}
		
		if ( Application.loadedLevel == (int)Levels.LevelSelect )
		{
			GameObject guiController = GameObject.Find("Level Select Controller");
			if( guiController )
			{
				guiController.SendMessage( "GoToPendingLevel", (object)null, SendMessageOptions.DontRequireReceiver );
			}
		}
		else {
			GameObject levelEndController = GameObject.Find("Level End");
			if( levelEndController )
			{
				levelEndController.SendMessage( "GoToNextStage", (object)null, SendMessageOptions.DontRequireReceiver );
			}
		}
	}
	
	/// <summary>
	/// Takes a gameplay index; for example, 27 gives 3, and 50 gives the Knightmare number 12.
	/// </summary>
	public int LevelIndexToLevelNumber( int index )
	{
		int worldIndex;
		int levelIndex;
		CalculateWorldLevel(index, out worldIndex, out levelIndex );
		
		return levelIndex;
	}
	
	/// <summary>
	/// Only the first death after a load is tracked and counted, because loggedDeathAlready is
	/// cleared only in LoadLevel; reloading with ResetLevel allows the next one.
	/// </summary>
	public void PlayerDeath( Vector3 position, HitRecord.HitType type )
	{
		if(!loggedDeathAlready)
		{
			// Formats each coordinate as fixed-point with two decimals; for example, (1.5, -3)
			// becomes 1.50,-3.00 in a culture that uses a period.
			string xyPosition = string.Format("{0:f},{1:f}", position.x, position.y );
			string levelName = Application.loadedLevelName;
			PlatformTools.Instance.TrackEvent( levelName, "Death", xyPosition, 1 );
			PlatformTools.Instance.TrackEvent( levelName, "HitType", string.Empty+type, 1 );
			loggedDeathAlready = true;
			
			currentLevelDeaths++;
		}
	}
	
	public void ResetLevel()
	{
		GoToLevel(Application.loadedLevel);
	}

	/// <summary>
	/// Checks only levels 0..11, so the Knightmare is not required, and stops at the first
	/// incomplete level.
	/// </summary>
	public bool IsWorldCompleted(int world)
	{
		bool completed = true;
		for ( int index = 0; index < LEVELS_PER_WORLD; index++ )
		{
			if ( !IsLevelCompleted( world, index ) )
			{
				completed = false;
				break;
			}
		}
		return completed;
	}
	
	public bool IsWorldLocked(int world)
	{
		return InventoryManager.Instance.GetWorldLock( world );
	}
	
	/// <summary>
	/// Regular levels map to world * 12 + index + 6; for example, world 1, level 3 gives 21. Any
	/// index of 12 or more maps to the world's Knightmare scene, 54 + world; for example, world 2
	/// gives 56.
	/// </summary>
	private int CalculateSceneIndex( int world, int index )
	{
		int sceneIndex = -1;
		if ( index < LEVELS_PER_WORLD ) {
			sceneIndex = world * LEVELS_PER_WORLD + index + (int)Levels.Level1_1;
		}
		else 
		{//KNIGHTMARE!
			sceneIndex = (int)Levels.Nightmare_1+world;
		}
		return sceneIndex;	
	}

	//  0->11 World Index 1
	// 12->23 World Index 2
	// 24->35 World Index 3
	// 36->47 World Index 4
	// 48->51 Knightmares, one per world

	//48 levels.
	private void CalculateWorldLevel( int index, out int world, out int level )
	{
		// Inverse of CalculateSceneIndex on gameplay indices. Below 48, world = index / 12 and
		// level is the remainder, so 27 gives world 2, level 3. From 48 up, world = index - 48 and
		// level is 12, so 50 gives world 2's Knightmare. Both branches break on the first pass.
		float unfiltered;
		while(true)
		{
			if( index < 48 )
			{
				// index/LEVELS_PER_WORLD is already integer division, so the floor only converts the result to
				// float.
				unfiltered = Mathf.Floor(index/LEVELS_PER_WORLD);
		
				int levelsInWorld = (int)(unfiltered * LEVELS_PER_WORLD);
				world = (int)unfiltered;
				level = (index - levelsInWorld);
				break;
			}
			else {			
				//KNIGHTMARES!
				world = index-48;
				level = KNIGHTMARE_LEVEL_INDEX;
				break;
			}
		}			
	}

	/// <summary>
	/// Derives one world's unlocks from saved results, and only when that world is unlocked. It
	/// only clears level locks and never sets them.
	/// </summary>
	public void UnlockLevels( int world )
	{
		if( !IsWorldLocked( world ) )
		{
			InventoryManager inventory = InventoryManager.Instance;
			
			int numCards = 0;
			// Highest completed level index, even if earlier levels are incomplete. Only the level
			// after it is opened; for example, completing 0..4 opens level 5.
			int lastComplete = -1;
			for( int e=0;e < LEVELS_PER_WORLD; ++e) 	
			{
				int sceneIndex = CalculateSceneIndex( world, e );
				if( inventory.GetLevelCompleted( sceneIndex ) )
				{
					lastComplete = e;
					// An A or S rank on a completed level earns a card. The Knightmare opens only
					// when all twelve regular levels have earned one.
					if( inventory.GetLevelRank(sceneIndex) == (int)Rank.S ||  inventory.GetLevelRank(sceneIndex) == (int)Rank.A )
					{
						numCards++;
					}
				}
			}

			MasterOfUnlocking masterOfUnlocking = MasterOfUnlocking.Instance;
			
			if( !masterOfUnlocking.SpecialLockApplies( world, 0 ) )
			{
				inventory.SetLevelLocked(CalculateSceneIndex( world, 0 ), false); //always unlock the first level if its not special locked.
			}

			if( (lastComplete >= 0) && (lastComplete+1) < LEVELS_PER_WORLD )
			{
				int unlockedLevelIndex = lastComplete+1;
				if( !masterOfUnlocking.SpecialLockApplies( world, unlockedLevelIndex ) )
				{
					inventory.SetLevelLocked(CalculateSceneIndex( world, unlockedLevelIndex ), false); 
				}
			}

			if( numCards == LEVELS_PER_WORLD )
			{
				inventory.SetLevelLocked(CalculateSceneIndex( world, KNIGHTMARE_LEVEL_INDEX ), false); 
			}
		}
	}
	
	//this is for the price items that unlock entire worlds.
	public void UnlockWorldExternal( string worldString )
	{
		// int.Parse throws a FormatException for non-numeric text before any lock changes.
		int world = int.Parse(worldString);
		InventoryManager.Instance.SetWorldLock( world, false );
		
		UnlockLevels(world); //0=1st
		
		PlatformTools platformTools = PlatformTools.Instance;
		// Saves the inventory immediately so the unlock persists.
		platformTools.WriteInventory( InventoryManager.Instance.SerializeInventory() );
	}
	
	/// <summary>
	/// World 0 is not touched here; NewGame opens it.
	/// </summary>
	public void UnlockAllWorlds()
	{
		InventoryManager.Instance.SetWorldLock( 1, false );
		InventoryManager.Instance.SetWorldLock( 2, false );
		InventoryManager.Instance.SetWorldLock( 3, false );
		
		UnlockLevels(1);
		UnlockLevels(2);
		UnlockLevels(3);
		
		PlatformTools platformTools = PlatformTools.Instance;
		platformTools.WriteInventory( InventoryManager.Instance.SerializeInventory() );
	}
	

	/// <summary>
	/// Opens every regular and Knightmare level of all four worlds directly, bypassing special
	/// locks, then unlocks worlds 1..3. The inventory is not written here.
	/// </summary>
	public void UnlockAllLevels()
	{
		InventoryManager inventory = InventoryManager.Instance;
		for( int w = 0; w < WORLD_COUNT; ++w ) {
			for( int l = 0; l < LEVELS_PER_WORLD; ++l ) {
				inventory.SetLevelLocked(CalculateSceneIndex( w, l ), false);
			}
			inventory.SetLevelLocked(CalculateSceneIndex( w, KNIGHTMARE_LEVEL_INDEX ), false);
		}
		InventoryManager.Instance.SetWorldLock( 1, false );
		InventoryManager.Instance.SetWorldLock( 2, false );
		InventoryManager.Instance.SetWorldLock( 3, false );
	}

	/// <summary>
	/// Grants the wooden sword when world 0's level 1 (scene 7) is completed but its item
	/// requirements are unmet, and likewise the wooden shield for level 8 (scene 14).
	/// </summary>
	public void ValidateEquipment()
	{
		InventoryManager inventory = InventoryManager.Instance;
		
		if( inventory.GetLevelCompleted( (int)Levels.Level1_1+1 ) )	
		{
			string missing = null;
			if( !MasterOfUnlocking.Instance.ItemRequirementsMet( 0, 1, out missing ) )
			{
				inventory.SetOwned( "weapon_wooden_sword", true );
			}
		}
		
		if( inventory.GetLevelCompleted( (int)Levels.Level1_1+8 ) )
		{
			string missing = null;
			if( !MasterOfUnlocking.Instance.ItemRequirementsMet( 0, 8, out missing ) )
			{
				inventory.SetOwned( "shield_wooden", true );
			}
		}
	}

	public bool IsLevelLocked( int world, int index )
	{
		return InventoryManager.Instance.GetLevelLocked(CalculateSceneIndex(world,index));
	}
		
	public bool IsLevelCompleted( int world, int index )
	{	
		return InventoryManager.Instance.GetLevelCompleted(CalculateSceneIndex(world,index));
	}
	
	public bool AreLevelCoinsCollected( int world, int index ) 
	{
		return InventoryManager.Instance.GetLevelCoinsCollected(CalculateSceneIndex(world,index));
	}

	public bool IsLevelSecretCollected( int world, int index )
	{
		return InventoryManager.Instance.GetLevelSecret(CalculateSceneIndex(world,index));
	}
	
	public Rank GetLevelRank( int world, int index )
	{
		return (Rank)InventoryManager.Instance.GetLevelRank(CalculateSceneIndex(world,index));
	}

	/// <summary>
	/// Counts secrets from level 0 up to the Knightmare (12) and stops at the first missing one, so
	/// it returns true only when all 13 are collected.
	/// </summary>
	public bool GetAllCardsCollected(int world)
	{
		int numSecretStage = 0;
		for( int level = 0; level <= KNIGHTMARE_LEVEL_INDEX; ++level )
		{
			if( IsLevelSecretCollected(world, level) )
			{
				++numSecretStage;
			}
			else {
				break;
			}
		}
		return ( numSecretStage == (LEVELS_PER_WORLD+1) );
	}
	
	/// <summary>
	/// Takes a scene index. Level 11 and above, meaning the last regular level and the Knightmare,
	/// count as boss levels; for example, scene 17 is world 0, level 11.
	/// </summary>
	public bool IsBossLevel( int index )
	{
		bool isBossLevel = false;
		if( index >= (int)Levels.Level1_1 )
		{
			int world;
			int level;
			CalculateWorldLevel( index - (int)Levels.Level1_1, out world, out level );
			if( level >= 11 )	
			{
				isBossLevel = true;
			}
		}
		return isBossLevel;
	}
	
	/// <summary>
	/// Depends only on the level number.
	/// </summary>
	public bool IsKnightmareLevel( int world, int index )
	{
		return ( index == KNIGHTMARE_LEVEL_INDEX );
	}
	
	/// <summary>
	/// Takes a scene index; 54 and above are Knightmare scenes.
	/// </summary>
	public bool IsKnightmareLevel( int index )
	{
		bool isKnightmare = false;
		if( index >= (int)Levels.Nightmare_1 )
		{
			isKnightmare = true;
		}
		return isKnightmare;
	}

	/// <summary>
	/// True only for level 11 of world 3, the last regular level of the last world.
	/// </summary>
	public bool IsLastLevel(int worldIndex, int levelNumber)
	{
		return ( (levelNumber+1) == GameProgression.LEVELS_PER_WORLD && ((worldIndex+1) == GameProgression.WORLD_COUNT) );
	}
}
