// Engine-internal stepping, called by EngineHost.Step before Start/Update: rigidbodies, trigger and collision starts,
// animation states, audio sources and particles.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	internal static class Simulation {
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		internal static void Reset() => touching.Clear();

		/// <summary>The live components of type T on active objects.</summary>
		internal static List<T> Active<T>() where T : Component {
			var list = new List<T>();
			foreach (GameObject go in EngineHost.SceneObjects())
				if (go.activeInHierarchy) foreach (Component c in go.components) if (c is T t && Object.Alive(c)) list.Add(t);
			return list;
		}

		/// <summary>Position moves by the velocity first, then gravity and drag change the velocity.</summary>
		internal static void Step(float dt, float realDt) {
			foreach (Rigidbody body in Active<Rigidbody>()) {
				if (body.isKinematic) continue;
				body.transform.position += body.velocity * dt;
				if (body.useGravity) body.velocity += Physics.gravity * dt;
				body.velocity *= Mathf.Clamp01(1f - body.drag * dt);
			}
			Contacts();
			foreach (Animation animation in Active<Animation>()) if (animation.enabled) animation.Advance(dt);
			foreach (AudioSource source in Active<AudioSource>()) source.Advance(realDt);
			foreach (ParticleEmitter emitter in Active<ParticleEmitter>()) emitter.Advance(dt);
		}

		/// <summary>
		/// Enabled colliders whose bounds start to overlap, one of them with a rigidbody (not both the same one):
		/// OnTriggerEnter on both sides when either is a trigger, otherwise OnCollisionEnter seen from each side.
		/// </summary>
		static void Contacts() {
			List<Collider> colliders = Active<Collider>().FindAll(c => c.enabled);
			List<Rigidbody> bodies = colliders.ConvertAll(c => c.attachedRigidbody);
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < colliders.Count; i++) {
				for (int j = i + 1; j < colliders.Count; j++) {
					Collider a = colliders[i], b = colliders[j];
					if (bodies[i] == bodies[j] || !Overlap(a.bounds, b.bounds)) continue;
					now.Add((a, b));
					if (touching.Contains((a, b))) continue;
					bool trigger = a.isTrigger || b.isTrigger;
					Send(a.gameObject, trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? (object)b : Seen(a, b));
					Send(b.gameObject, trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? (object)a : Seen(b, a));
				}
			}
			touching = now;
		}

		static bool Overlap(Bounds a, Bounds b) {
			Vector3 p = a.min, q = a.max, r = b.min, s = b.max;
			return p.x < s.x && q.x > r.x && p.y < s.y && q.y > r.y && p.z < s.z && q.z > r.z;
		}

		static Collision Seen(Collider self, Collider other) {
			Vector3 point = Vector3.Lerp(Vector3.Max(self.bounds.min, other.bounds.min), Vector3.Min(self.bounds.max, other.bounds.max), 0.5f);
			ContactPoint contact = new ContactPoint { point = point, normal = (self.bounds.center - other.bounds.center).normalized, thisCollider = self, otherCollider = other };
			return new Collision { collider = other, contacts = new[] { contact } };
		}

		static void Send(GameObject go, string message, object value) {
			try { EngineHost.Deliver(go, message, value); }
			catch (Exception e) { EngineHost.LogException(e); }
		}
	}
}
