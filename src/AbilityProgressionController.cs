/*
 * Applies a set of inspector-chosen ability flags to the tagged player's KnightInventory when the
 * object wakes, then destroys its own game object so it acts once per scene load.
 */
using UnityEngine;

public class AbilityProgressionController : MonoBehaviour {
	public bool jump;
	public bool sword;
	public bool slide;
	public bool shield;
	public bool doubleJump;
	public bool wallJump;
	public bool swordEquippable;
	public bool shieldEquippable;
	public bool windDownEnabled;
	
	private void Awake() {
		GameObject player = GameObject.FindWithTag("Player");
		// if the player is present, set its abilities
		if (player) {
			// Each flag is written whether true or false, so a false here takes that ability away
			// from the player.
			KnightInventory inventory = player.GetComponent<KnightInventory>();
			inventory.JumpAllowed = jump;
			inventory.AttackAllowed = sword;
			inventory.SlideAllowed = slide;
			inventory.ShieldAllowed = shield;
			inventory.DoubleJumpAllowed = doubleJump;
			inventory.WallJumpAllowed = wallJump;
			inventory.SwordEquippable = swordEquippable;
			inventory.ShieldEquippable = shieldEquippable;
			inventory.WindDownEnabled = windDownEnabled;
		}
		
		// destroy this object
		Destroy(gameObject);
	}
}
