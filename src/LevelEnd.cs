/*
 * Runs the end of a level once something enters this trigger. It plays the victory music, tells
 * the player object, waits, then pauses the game with Time.timeScale 0. With a KnightInventory on
 * the player, it scores coins and secret, picks a rank, records achievements and progress, saves
 * the inventory, and shows results and at most one item dialog. It then waits frame by frame for
 * back, level-select or restart input before leaving through GoToNextStage. Without a player or
 * inventory it goes straight on to the next level.
 */
using UnityEngine;
using AdventureTime;
using System.Collections;
using System.Collections.Generic;

public class LevelEnd : MonoBehaviour {

	private const int BONUS_POINTS = 10;
	private const int MAX_COIN_POINTS = 60;
	private const int SECRET_POINTS = 10;
	private const int S_RANK_POINTS = 80;
	private const int A_RANK_POINTS = 65;
	private const int B_RANK_POINTS = 55;
	private const int S_RANK_BONUS = 20;
	
	public float victoryAnimationDelay;
	
	public ParticleEmitter endParticles;
	public GameObject flashParticles;
	
	private enum NextStage {
		Next,
		LevelSelect,
		Store,
		Restart
	}
	
	private int coinCount;
	
	private NextStage nextStage = NextStage.Next;
	
	void Start() {
		// Counted once at Start, before any pickup can change the number of coin-tagged objects.
		coinCount = GameObject.FindGameObjectsWithTag("Coin").Length;
	}
	
	void OnTriggerEnter(Collider hit) {
		// Disabling the collider keeps the sequence from starting a second time.
		collider.enabled = false;
		if (endParticles) {
			endParticles.emit = false;
		}
		StartCoroutine(LevelEndProgress());
	}
	
	IEnumerator LevelEndProgress() {
		
		GameObject player = GameObject.FindWithTag("Player");
		GameObject music = GameObject.Find("Music Controller");
		if (music) {
			MusicController musicController = music.GetComponent<MusicController>();
			musicController.PlayVictory();
		}
		nextStage = NextStage.Next;
		if (player) {
			HUD hudComponent = null;
			GameObject hud = GameObject.Find("HUD");
			if (hud != null) {
				hudComponent = hud.GetComponent<HUD>();
			}
			player.SendMessage("LevelEnd", transform.position,
				SendMessageOptions.DontRequireReceiver);
			if (flashParticles) {
				Instantiate(flashParticles, player.transform.position, Quaternion.identity);
			}
			// WaitForSeconds runs on scaled time, so the delay must finish before timeScale is set
			// to 0. The input loop below uses yield return null, which still advances each frame
			// while paused.
			yield return new WaitForSeconds(victoryAnimationDelay);
			Time.timeScale = 0;
			KnightInventory inventory = player.GetComponent<KnightInventory>();
			if (inventory) {
				int collected = inventory.CoinCount;
				bool secret = inventory.CollectedSecret;
				bool allCoinsCollected = (collected == coinCount);
				// Example: 30 of 40 coins gives percent 0.75, so 45 coin points. With the secret
				// the total is 10 + 45 + 10 = 65, rank A. All coins plus the secret gives 80, rank
				// S, and the 20-point bonus makes 100. A scene with no coins gives 0 coin points.
				float percent = coinCount > 0 ? (float)collected / (float)coinCount : 0.0f;
				int coinPoints = (int)Mathf.Floor(MAX_COIN_POINTS * percent);
				int secretPoints = secret ? SECRET_POINTS : 0;
				int totalPoints = BONUS_POINTS + coinPoints + secretPoints;
				int sceneIndex = GameProgression.Instance.GetCurrentScene();
				// High score and wallet are read before CompleteLevel, so the results show the
				// values from before this run.
				int highScore = InventoryManager.Instance.GetLevelScore(sceneIndex);
				int wallet = InventoryManager.Instance.GetWallet();
				
				GameProgression.Rank rank = GameProgression.Rank.C;
				
				int bonus = 0;
				if (totalPoints >= S_RANK_POINTS) {
					rank = GameProgression.Rank.S;
					bonus = S_RANK_BONUS;
				}
				else if (totalPoints >= A_RANK_POINTS) {
					rank = GameProgression.Rank.A;
				}
				else if (totalPoints >= B_RANK_POINTS) {
					rank = GameProgression.Rank.B;
				}
				totalPoints += bonus;
				
				int worldIndex;
				int levelNumber;
				GameProgression.Instance.
					GetCurrentWorldAndLevelNumber(out worldIndex, out levelNumber);
				
				bool hasSpecialItem = GameProgression.Instance.OwnsSpecialItem(worldIndex);
				
				string awardItem = MasterOfUnlocking.Instance.GetAwardItem(worldIndex, levelNumber);
				bool hasAwardItem = awardItem == null ? false : InventoryManager.Instance.GetOwned(awardItem);
				
				AchievementUnlocker.Instance.
					LevelCompleted(worldIndex, levelNumber, collected, secret, rank);
				
				GameProgression.Instance.
					CompleteLevel(allCoinsCollected, secret, totalPoints, rank);
				
				PlatformTools tools = PlatformTools.Instance;
				
				tools.WriteInventory(InventoryManager.Instance.SerializeInventory());
				
				if (hudComponent) {
					hudComponent.ShowLevelResultsButtons();
				}
				
				tools.ShowResults(
					BONUS_POINTS,
					coinPoints,
					collected,
					coinCount,
					secretPoints,
					totalPoints,
					highScore,
					wallet,
					(int)rank,
					bonus);
				
				// Only one dialog is shown. The special item dialog takes precedence when the
				// secret was found, the item is not yet owned and the world's cards are all
				// collected. Otherwise an award item the player does not own is offered.
				if (secret && !hasSpecialItem && 
					GameProgression.Instance.GetAllCardsCollected(worldIndex)) {
					tools.ShowSpecialItemDialog(worldIndex);
				}
				else if (awardItem != null && !hasAwardItem) {
					tools.ShowAwardItemDialog(awardItem, !GameProgression.Instance.IsLastLevel(worldIndex, levelNumber));
				}
				
				if (GameProgression.Instance.IsLastLevel(worldIndex, levelNumber)) {
					PlatformTools.Instance.ShowEndingView();
				}
				else {
					string nextLevelRequiredItem;
					if (!MasterOfUnlocking.Instance.
						ItemRequirementsMet(worldIndex, levelNumber + 1, out nextLevelRequiredItem)) {
						PlatformTools.Instance.ShowItemRequiredDialog(nextLevelRequiredItem);
						nextStage = NextStage.Next;
					}
				}
				
				bool waitForInput = true;
				// Inputs are checked in order, so back beats level select, which beats restart,
				// when several fire in one frame.
				while (waitForInput) {
					yield return null;
					
					InputManager input = InputManager.Instance;
					
					if (input.GetTriggered(Constants.
						ActionToKey(Constants.ActionKeyMap.Menu_Back))) {
						waitForInput = false;
						nextStage = NextStage.Next;
					}
					else if (input.GetTriggered(Constants.
						ActionToKey(Constants.ActionKeyMap.LevelSelect))) {
						waitForInput = false;
						nextStage = NextStage.LevelSelect;
					}
					else if (input.GetTriggered(Constants.
						ActionToKey(Constants.ActionKeyMap.Restart))) {
						waitForInput = false;
						nextStage = NextStage.Restart;
					}
				}
				
				tools.HideResults();
			}
		}
		GoToNextStage();
	}
	
	private void GoToNextStage() {
		Logger.Log("Next stage: " + nextStage);
		switch(nextStage) {
		case NextStage.Next:
			GameProgression.Instance.GoToNextLevel();
			break;
		case NextStage.LevelSelect:
			GameProgression.Instance.GoToLevelSelect();
			break;
		case NextStage.Restart:
			GameProgression.Instance.ResetLevel();
			break;
		case NextStage.Store:
			GameProgression.Instance.GoToStore();
			break;
		default:
			GameProgression.Instance.GoToNextLevel();
			break;
		}
		
	}
	
}
