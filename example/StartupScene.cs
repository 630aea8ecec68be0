// Scene 0 (Startup): the start object (with the HUD's image material), Game Progression and the Audio Director with
// its channel bank.
// The flow helper's objects (Music Controller, TransitionCamera, UI Sound Player) join through
// AddStartupObjectsForFlow.
using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		static partial void RegisterStartup () {
			EngineHost.RegisterScene(0, "Startup", BuildStartup);
		}

		static partial void AddStartupObjectsForFlow ();

		/// <summary>Builds scene 0. The start object comes last, so every other object of the scene has started before it opens the title.</summary>
		public static void BuildStartup () {
			new GameObject("Game Progression").AddComponent<GameProgression>();
			GameObject audio = new GameObject("Audio Director");
			AudioChannelBank bank = audio.AddComponent<AudioChannelBank>();
			bank.channelCount = 8;
			audio.AddComponent<AudioDirector>().audioBank = bank;
			AddStartupObjectsForFlow();
			new GameObject("Startup").AddComponent<Startup>().hudMaterials = new[] { hudMaterial };
		}
	}
}
