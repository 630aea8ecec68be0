using UnityEngine;

/// <summary>
/// The unlock and award rules of the levels, kept as data: the item a level awards, the item it
/// requires to be worn, and whether a special lock keeps it closed. Levels without an entry award
/// nothing, require nothing and have no special lock.
/// </summary>
public class MasterOfUnlocking {
	
	/// <summary>
	/// One level's rule. requiredName is what ItemRequirementsMet hands back for a missing item, in the
	/// form GameProgression.EquipAndContinue understands.
	/// </summary>
	private class LevelRule {
		public int world;
		public int level;
		public string awardItem;
		public string requiredItem;
		public string requiredName;
		public bool specialLock;
		
		public LevelRule(int world, int level, string awardItem, string requiredItem, string requiredName, bool specialLock) {
			this.world = world;
			this.level = level;
			this.awardItem = awardItem;
			this.requiredItem = requiredItem;
			this.requiredName = requiredName;
			this.specialLock = specialLock;
		}
	}
	
	private static readonly LevelRule[] rules = new LevelRule[] {
		new LevelRule(0, 0, "weapon_wooden_sword", null, null, false),
		new LevelRule(0, 1, null, "weapon_wooden_sword", "weapon", false),
		new LevelRule(0, 7, "shield_wooden", null, null, false),
		new LevelRule(0, 8, null, "shield_wooden", "shield", false),
	};
	
	private static volatile MasterOfUnlocking _instance;
	private static object _lock = new object();
	
	public static MasterOfUnlocking Instance {
		get {
			if(_instance == null) {
				lock(_lock) {
					if(_instance == null) {
						_instance = new MasterOfUnlocking();
					}
				}
			}
			return _instance;
		}
	}
	
	private LevelRule FindRule(int world, int level) {
		for(int i = 0; i < rules.Length; ++i) {
			if(rules[i].world == world && rules[i].level == level) {
				return rules[i];
			}
		}
		return null;
	}
	
	/// <summary>
	/// The item awarded for completing the level, or null.
	/// </summary>
	public string GetAwardItem(int world, int level) {
		LevelRule rule = FindRule(world, level);
		return rule == null ? null : rule.awardItem;
	}
	
	/// <summary>
	/// True when the level needs no item or its item is worn. Otherwise missingItem names what to
	/// equip ("weapon" or "shield").
	/// </summary>
	public bool ItemRequirementsMet(int world, int level, out string missingItem) {
		missingItem = null;
		LevelRule rule = FindRule(world, level);
		if(rule == null || rule.requiredItem == null || InventoryManager.Instance.GetEquipped(rule.requiredItem)) {
			return true;
		}
		missingItem = rule.requiredName;
		return false;
	}
	
	/// <summary>
	/// True when the level stays locked even when progress would open it.
	/// </summary>
	public bool SpecialLockApplies(int world, int level) {
		LevelRule rule = FindRule(world, level);
		return rule != null && rule.specialLock;
	}
}
