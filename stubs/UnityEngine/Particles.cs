// Stands in for Unity's legacy particles: ParticleEmitter. Particles are only counted: each lives the mean energy in
// seconds; while emit is on, the mean emission rate adds them (Simulation.cs), Emit adds them at once.
using System.Collections.Generic;

namespace UnityEngine {
	public class ParticleEmitter : Component {
		public bool emit = true, enabled = true;
		public float minEnergy = 3f, maxEnergy = 3f, minEmission = 50f, maxEmission = 50f;
		readonly List<float> lives = new List<float>();
		float due;
		public int particleCount => lives.Count;
		public void Emit(int count) { for (int i = 0; i < count; i++) lives.Add((minEnergy + maxEnergy) * 0.5f); }
		internal void Advance(float dt) {
			for (int i = lives.Count - 1; i >= 0; i--) if ((lives[i] -= dt) <= 0f) lives.RemoveAt(i);
			due = emit && enabled ? due + (minEmission + maxEmission) * 0.5f * dt : 0f;
			Emit((int)due);
			due -= (int)due;
		}
	}
}
