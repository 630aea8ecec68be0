using UnityEngine;
using Xunit;

public class BuildTests
{
	[Fact]
	public void AbilityFlagsReachThePlayersInventoryAndTheControllerGoes () {
		TestSupport.Fresh();
		EngineHost.RegisterScene(6, "Level1_1", () => {
			GameObject knight = new GameObject("Knight");
			knight.tag = "Player";
			knight.AddComponent<KnightInventory>();
			GameObject abilities = new GameObject("Abilities");
			AbilityProgressionController controller = abilities.AddComponent<AbilityProgressionController>();
			controller.jump = true;
			controller.shield = true;
			controller.wallJump = true;
		});
		EngineHost.LoadFirstScene(6);
		EngineHost.Step();
		KnightInventory inventory = GameObject.FindWithTag("Player").GetComponent<KnightInventory>();
		Assert.True(inventory.JumpAllowed);
		Assert.True(inventory.ShieldAllowed);
		Assert.True(inventory.WallJumpAllowed);
		Assert.False(inventory.AttackAllowed);
		Assert.Null(GameObject.Find("Abilities"));
	}
}
