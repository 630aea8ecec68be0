// Engine-internal stepping of physics, animation and audio state, called by EngineHost.Step before Start/Update.
namespace UnityEngine {
	internal static class Simulation {
		internal static void Step(float dt, float realDt) { }
		internal static void Reset() { }
	}
}
