using UnityEngine;

/// <summary>
/// Reports every contact to the other object as a "Hit" message carrying one HitRecord that is
/// reused for each hit.
/// </summary>
public class HitObject : MonoBehaviour {

	public HitRecord.HitType hitType;
	
	private HitRecord record;
	
	public HitRecord.HitType HitType {
		get { return hitType; }
	}
	
	public void Start() {
		record = new HitRecord(gameObject, hitType);
	}
	
	/// <summary>
	/// Handle a hit of a trigger collider.
	/// </summary>
	public void OnTriggerEnter(Collider other) {
		// Collider is set only while the synchronous send runs, so receivers must read it during
		// Hit and not keep it.
		record.Collider = other;
		other.gameObject.SendMessageUpwards("Hit", record, SendMessageOptions.DontRequireReceiver);
		record.Collider = null;
	}
	
	/// <summary>
	/// Handle a hit using a regular collider on top of us.
	/// </summary>
	public void OnCollisionEnter(Collision other) {
		record.Collider = other.collider;
		record.Collision = other;

		// Sends to the object owning the first contact's other collider; this needs at least one
		// contact.
		other.contacts[0].otherCollider.gameObject.SendMessageUpwards("Hit", record, SendMessageOptions.DontRequireReceiver);
		record.Collider = null;
		record.Collision = null;
	}
	
	/// <summary>
	/// Handle a hit using a particle
	/// </summary>
	public void OnParticleCollision(GameObject other) {
		record.Collider = other.collider;
		other.gameObject.SendMessageUpwards("Hit", record, SendMessageOptions.DontRequireReceiver);
		record.Collider = null;
	}
	
	/// <summary>
	/// The hit response executed via the HitRecord. Pass this on upward.
	/// </summary>
	public void HitResponse(bool otherTookHit) {
		gameObject.SendMessageUpwards("HitComplete", otherTookHit, SendMessageOptions.DontRequireReceiver);
	}
}
