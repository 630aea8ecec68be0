using UnityEngine;

/// <summary>
/// Game-wide constants: which input key each game action reads, and the project's physics layers.
/// </summary>
public static class Constants {
	
	/// <summary>
	/// The game's actions. Menu screens reuse some of them with another meaning (Menu_Back is Next on
	/// the results screen, Restart opens the cards and Code the achievements in level select).
	/// </summary>
	public enum ActionKeyMap {
		Jump,
		Sword,
		ShieldUp,
		Slide,
		Pause,
		Menu_Back,
		LevelSelect,
		Restart,
		Store,
		Code
	};
	
	/// <summary>
	/// User layer indices of the project (8 and up). Layer 9 is the glow layer of LevelBook.
	/// </summary>
	public enum Layers {
		SolidToPlayer = 8,
		SolidToPlayerOnly = 10,
		SolidToPlayerTriggerTouch = 11,
		RaycastOnly = 12,
		BlockSlideOnly = 13
	};
	
	/// <summary>
	/// The input key an action reads. Jump is Button1, which also confirms in menus and hits play.
	/// </summary>
	public static InputManager.KeyType ActionToKey(ActionKeyMap action) {
		switch(action) {
		case ActionKeyMap.Jump:
			return InputManager.KeyType.Button1;
		case ActionKeyMap.Sword:
			return InputManager.KeyType.Button2;
		case ActionKeyMap.ShieldUp:
			return InputManager.KeyType.Up;
		case ActionKeyMap.Slide:
			return InputManager.KeyType.Down;
		case ActionKeyMap.Pause:
			return InputManager.KeyType.Pause;
		case ActionKeyMap.Menu_Back:
			return InputManager.KeyType.Back;
		case ActionKeyMap.LevelSelect:
			return InputManager.KeyType.Menu1;
		case ActionKeyMap.Restart:
			return InputManager.KeyType.Menu2;
		case ActionKeyMap.Store:
			return InputManager.KeyType.Menu3;
		case ActionKeyMap.Code:
		default:
			return InputManager.KeyType.Menu4;
		}
	}
	
	/// <summary>
	/// The mask of the given layers, for Physics.Raycast: the layers a cast hits.
	/// </summary>
	public static int MakeLayerMask(params Layers[] layers) {
		int mask = 0;
		for(int i = 0; i < layers.Length; ++i) {
			mask |= 1 << (int)layers[i];
		}
		return mask;
	}
}
