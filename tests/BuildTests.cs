/*
 * Builds scene 6 as a course plus an ability controller granting sword, shield and wall jump, then
 * checks after one frame that the knight's inventory holds exactly those three flags and that the
 * controller's object can no longer be found by name.
 */
using System.Collections.Generic;
using Example;
using UnityEngine;
using Xunit;

public class BuildTests
{
	[Fact]
	public void AbilityFlagsReachThePlayersInventoryAndTheControllerGoes () {
		TestSupport.Fresh();
		List<string> log = new List<string>();
		// Every engine output line lands in log, which the last assertion searches for errors.
		EngineHost.Output = log.Add;
		EngineHost.RegisterScene(6, "Level1_1", () => {
			Scenes.CourseKnight(Vector3.zero);
			AbilityProgressionController controller = new GameObject("Abilities").AddComponent<AbilityProgressionController>();
			controller.sword = true;
			controller.shield = true;
			controller.wallJump = true;
		});
		EngineHost.LoadFirstScene(6);
		EngineHost.Step();
		KnightInventory inventory = GameObject.FindWithTag("Player").GetComponent<KnightInventory>();
		Assert.False(inventory.JumpAllowed);
		Assert.False(inventory.SlideAllowed);
		Assert.False(inventory.DoubleJumpAllowed);
		Assert.True(inventory.AttackAllowed);
		Assert.True(inventory.ShieldAllowed);
		Assert.True(inventory.WallJumpAllowed);
		Assert.Null(GameObject.Find("Abilities"));
		Assert.DoesNotContain(log, line => line.StartsWith("Error"));
	}
}
