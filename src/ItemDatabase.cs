using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Maps an item id to where it attaches on the knight and the prefab to spawn there. The same id
/// always gives back the same AttachInfo, since KnightInventory compares them by reference.
/// </summary>
public class ItemDatabase {
	
	/// <summary>
	/// The values index KnightInventory's arrays of four.
	/// </summary>
	public enum AttachPoint {
		Head = 0,
		Body = 1,
		Weapon = 2,
		Shield = 3,
	}
	
	public class AttachInfo {
		public AttachPoint attachPoint;
		public GameObject prefab;
	}
	
	static ItemDatabase _instance;
	public static ItemDatabase Instance {
		get {
			if (_instance == null) {
				_instance = new ItemDatabase();
			}
			return _instance;
		}
	}
	
	Dictionary<string, AttachInfo> items = new Dictionary<string, AttachInfo>();
	
	/// <summary>
	/// The info for an id without loading its prefab; null for an id whose prefix names no attach
	/// point.
	/// </summary>
	public AttachInfo Get(string id) {
		AttachInfo info;
		if (!items.TryGetValue(id, out info)) {
			if (id.StartsWith("helm_") || id == "default_head") {
				info = new AttachInfo { attachPoint = AttachPoint.Head };
			} else if (id.StartsWith("body_") || id == "default_body") {
				info = new AttachInfo { attachPoint = AttachPoint.Body };
			} else if (id.StartsWith("weapon_") || id == "default_sword") {
				info = new AttachInfo { attachPoint = AttachPoint.Weapon };
			} else if (id.StartsWith("shield_") || id == "default_shield") {
				info = new AttachInfo { attachPoint = AttachPoint.Shield };
			} else {
				return null;
			}
			items[id] = info;
		}
		return info;
	}
	
	/// <summary>
	/// The info for an id with its prefab loaded from Resources (null when there is none, so the
	/// default part is shown).
	/// </summary>
	public AttachInfo LoadAndGet(string id) {
		AttachInfo info = Get(id);
		if (info != null && info.prefab == null) {
			info.prefab = Resources.Load(id) as GameObject;
		}
		return info;
	}
}
