/*
 * Builds the level grid of one world's book from hidden template objects. For each level it picks
 * six templates from that level's lock, completion, rank, coin and card state in GameProgression,
 * and clones them onto placement nodes. Start builds the grid first and then hides every template
 * and placement node. Clones are tracked so ResetBook can destroy and rebuild them after progress
 * changes. Slide eases the whole book sideways and is reached by name from LevelSelectController.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelBook : MonoBehaviour {
	
	private const int GLOW_LAYER = 9;
	
	public int world;
	public float slideDistance;
	public float slideTime;
	
	/// <summary>
	/// Six slots per level are read, at offsets level*6 through level*6+5, so 13 levels need at
	/// least 78 nodes. Only each node's position, rotation, scale and parent are used.
	/// </summary>
	public Transform[] placementNodes;
	
	/// <summary>
	/// Each of these arrays needs at least five entries. Indexes 0 to 4 fill slots one, three,
	/// four, five and six of a level; slot two always holds the level number.
	/// </summary>
	public Transform[] unlockedNodes;
	public Transform[] lockedNodes;
	
	public Transform[] lockedLevelNumbers;
	public Transform[] unlockedLevelNumbers;
	
	/// <summary>
	/// Indexed by the integer value of GameProgression.Rank; the card arrays are indexed by world.
	/// </summary>
	public Transform[] ranks;
	
	public Transform[] cards;
	
	public Transform coin;
	public Transform check;
	
	public Transform[] unlockedNodesKnightmare;
	public Transform[] lockedNodesKnightmare;
	
	public Transform numberKnightmare;
	public Transform numberKnightmareLocked;
	public Transform[] ranksKnightmare;
	
	public Transform[] cardsKnightmare;
	
	public Transform coinKnightmare;
	public Transform checkKnightmare;
	
	private List<GameObject> allocatedObjectsList = new List<GameObject>();
	
	void Start() {
		allocatedObjectsList.Capacity = placementNodes.Length;
		ConfigureBook();
		// Disabling placement nodes after building does not hide the clones, since CreateChunk
		// activates each clone and parents it to the node's parent, not the node.
		DisableNodes(placementNodes);
		DisableNodes(unlockedNodes);
		DisableNodes(lockedNodes);
		DisableNodes(lockedLevelNumbers);
		DisableNodes(unlockedLevelNumbers);
		DisableNodes(ranks);
		DisableNodes(cards);
		DisableNodes(unlockedNodesKnightmare);
		DisableNodes(lockedNodesKnightmare);
		DisableNodes(ranksKnightmare);
		DisableNodes(cardsKnightmare);
		coin.gameObject.SetActive(false);
		check.gameObject.SetActive(false);
		numberKnightmare.gameObject.SetActive(false);
		numberKnightmareLocked.gameObject.SetActive(false);
		
		coinKnightmare.gameObject.SetActive(false);
		checkKnightmare.gameObject.SetActive(false);
	}
	
	public void ResetBook() {
		
		// Walking backward lets RemoveAt drop the last element each time without shifting the
		// indexes still to visit.
		for (int i = allocatedObjectsList.Count - 1; i >= 0; i--) {
			Destroy(allocatedObjectsList[i]);
			allocatedObjectsList.RemoveAt(i);
		}
		
		ConfigureBook();
	}
	
	private void ConfigureBook() {
		
		GameProgression gameProgression = GameProgression.Instance;
		
		// Builds levels 0 to 12; levels at or above GameProgression.LEVELS_PER_WORLD use the
		// Knightmare templates.
		for (int level = 0; level < 13; level++) {
			SetupLevel(level, world,
				gameProgression.IsLevelLocked(world, level),
				gameProgression.IsLevelCompleted(world, level),
				gameProgression.GetLevelRank(world, level),
				gameProgression.AreLevelCoinsCollected(world, level),
				gameProgression.IsLevelSecretCollected(world, level)
				);
		}
	}
	
	private void DisableNodes(Transform[] nodes) {
		for (int i = 0; i < nodes.Length; i++) {
			nodes[i].gameObject.SetActive(false);
		}
	}
	
	private void SetupLevel(int level, int world,
		bool locked, bool completed, GameProgression.Rank rank, bool gotCoins,
		bool gotCard) {
		
		Transform firstSource;
		Transform secondSource;
		Transform thirdSource;
		Transform fourthSource;
		Transform fifthSource;
		Transform sixthSource;
		
		if (locked) {
			if (level < GameProgression.LEVELS_PER_WORLD) {
				firstSource = lockedNodes[0];
				secondSource = lockedLevelNumbers[level];
				thirdSource = lockedNodes[1];
				fourthSource = lockedNodes[2];
				fifthSource = lockedNodes[3];
				sixthSource = lockedNodes[4];
			}
			else {
				firstSource = lockedNodesKnightmare[0];
				secondSource = numberKnightmareLocked;
				thirdSource = lockedNodesKnightmare[1];
				fourthSource = lockedNodesKnightmare[2];
				fifthSource = lockedNodesKnightmare[3];
				sixthSource = lockedNodesKnightmare[4];
				
			}
		}
		else {
			// Check and rank replace slots one and three only when the level is completed, while
			// coin and card replace slots four and six whenever collected. Example: an unlocked,
			// uncompleted level with its coins gets unlockedNodes[0], its number,
			// unlockedNodes[1], coin, unlockedNodes[3], unlockedNodes[4].
			if (level < GameProgression.LEVELS_PER_WORLD) {
				firstSource = completed ? check : unlockedNodes[0];
				secondSource = unlockedLevelNumbers[level];
				thirdSource = completed ? ranks[(int)rank] : unlockedNodes[1];
				fourthSource = gotCoins ? coin : unlockedNodes[2];
				fifthSource = unlockedNodes[3];
				sixthSource = gotCard ? cards[world] : unlockedNodes[4];
			}
			else {
				firstSource = completed ? checkKnightmare : unlockedNodesKnightmare[0];
				secondSource = numberKnightmare;
				thirdSource = completed ? ranksKnightmare[(int)rank] : unlockedNodesKnightmare[1];
				fourthSource = gotCoins ? coinKnightmare : unlockedNodesKnightmare[2];
				fifthSource = unlockedNodesKnightmare[3];
				sixthSource = gotCard ? cardsKnightmare[world] : unlockedNodesKnightmare[4];
			}
		}
		
		// Level 2 uses placement nodes 12 to 17; only the number chunk in slot two gets a marker.
		int offset = level * 6;
		CreateChunk(firstSource, placementNodes[offset], level, locked, false);
		CreateChunk(secondSource, placementNodes[offset + 1], level, locked, true);
		CreateChunk(thirdSource, placementNodes[offset + 2], level, locked, false);
		CreateChunk(fourthSource, placementNodes[offset + 3], level, locked, false);
		CreateChunk(fifthSource, placementNodes[offset + 4], level, locked, false);
		CreateChunk(sixthSource, placementNodes[offset + 5], level, locked, false);
	}
	
	private Transform CreateChunk(Transform source, Transform parent, int levelIndex, bool locked, bool makeMarker) {
		// The clone takes the node's world position and rotation, then becomes a sibling of the
		// node and copies its local scale.
		Transform chunk = Instantiate(source, parent.position, parent.rotation) as Transform;
		chunk.parent = parent.parent;
		chunk.localScale = parent.localScale;
		chunk.gameObject.SetActive(true);
		// A trigger BoxCollider and a LevelSelectButton carrying the level index make each chunk
		// touchable. All six chunks of a level report the same index.
		BoxCollider collider = chunk.gameObject.AddComponent<BoxCollider>();
		collider.isTrigger = true;
		LevelSelectButton button = chunk.gameObject.AddComponent<LevelSelectButton>();
		button.Index = levelIndex;
		chunk.gameObject.layer = GLOW_LAYER;
		if (makeMarker) {
			chunk.gameObject.AddComponent<LevelSelectButtonMarker>();
		}
		allocatedObjectsList.Add(chunk.gameObject);	
		
		return chunk;	
	}
	
	/// <summary>
	/// Private, but reachable by name through SendMessageUpwards. Only the sign of direction
	/// matters, and Mathf.Sign treats 0 as positive.
	/// </summary>
	void SlideAway(int direction) {
		StartCoroutine(Slide(direction));
	}
	
	IEnumerator Slide(int direction) {
		
		float startTime = Time.time;
		float startPosition = transform.position.x;
		float endPosition = transform.position.x + slideDistance * Mathf.Sign(direction);
		
		Vector3 positionVector = transform.position;
		
		// Hermite eases x over slideTime. Example: slideDistance 4, direction -1, starting at x 10
		// moves toward 6, and the line after the loop snaps x to exactly 6.
		while (Time.time < startTime + slideTime) {
			float step = (Time.time - startTime) / slideTime;
			
			float position = Mathfx.Hermite(startPosition, endPosition, step);
			
			positionVector.x = position;
			transform.position = positionVector;
			yield return null;
		}
		
		positionVector.x = endPosition;
		transform.position = positionVector;
		
	}
	
}
