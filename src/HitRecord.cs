using UnityEngine;

/// <summary>
/// Contains information about a hit by one object on another.
/// </summary>
public class HitRecord {
	
	public enum HitType {
		Default,
		Coin,
		WindUpKey,
		Gear,
		ShieldBlockable,
		DisconnectCamera,
		KillInstantly,
		TimeOver,
		Enemy,
		Pit,
		Water,
		ShieldBlockableFire,
		TimeDepleted,
		Flame
	};
	
	/// <summary>
	/// Other and Type are fixed at construction. Collider and Collision are filled in by HitObject
	/// only during a dispatch and are null otherwise.
	/// </summary>
	private GameObject other;
	private HitType type;
	private Collider collider;
	private Collision collision;
	
	/// <summary>
	/// Creates a hit record.
	/// </summary>
	public HitRecord(GameObject otherObject, HitType hitType) {
		collider = null;
		collision = null;
		other = otherObject;
		type = hitType;
	}
	
	public Collider Collider {
		get {
			return collider;
		}
		set {
			collider = value;
		}
	}
	
	public Collision Collision {
		get {
			return collision;
		}
		set {
			collision = value;
		}
	}
	
	/// <summary>
	/// Gets the object that we were hit by.
	/// </summary>
	public GameObject Other {
		get {
			return other;
		}
	}
	
	/// <summary>
	/// Gets the HitType of the hit.
	/// </summary>
	public HitType Type {
		get {
			return type;
		}
	}
}
