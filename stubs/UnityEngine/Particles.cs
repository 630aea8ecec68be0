// Stands in for Unity's legacy particles: ParticleEmitter (plain state).
namespace UnityEngine {
	public class ParticleEmitter : Component {
		public bool emit = true, enabled = true;
		public float minSize = 0.1f, maxSize = 0.1f, minEnergy = 3f, maxEnergy = 3f, minEmission = 50f, maxEmission = 50f;
		public int particleCount { get; internal set; }
		public void Emit() => Emit(Mathf.RoundToInt(Random.Range(minEmission, maxEmission)));
		public void Emit(int count) => particleCount += count;
		public void ClearParticles() => particleCount = 0;
	}
}
