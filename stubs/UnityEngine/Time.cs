// Stands in for Unity's Time, Application, Screen, Input, Debug and Resources, driven by EngineHost.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum RuntimePlatform { OSXEditor = 0, IPhonePlayer = 8, Android = 11 }
	public enum ThreadPriority { Normal = 2, High = 4 }

	public static class Time {
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float timeScale = 1f;
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public static class Application {
		public static RuntimePlatform platform { get; internal set; }
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get; internal set; } = "";
		public static int targetFrameRate = -1;
		public static ThreadPriority backgroundLoadingPriority = ThreadPriority.Normal;
		public static void LoadLevel(int index) => EngineHost.RequestLoad(index);
	}

	public static class Screen {
		public static int width { get; internal set; } = 1024;
		public static int height { get; internal set; } = 768;
		public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
	}

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch {
		public Vector2 position { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	public enum KeyCode {
		Escape = 27, Space = 32,
		Alpha1 = 49, Alpha2, Alpha3, Alpha4, Alpha5,
		P = 112, X = 120,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		JoystickButton0 = 330
	}

	public static class Input {
		internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), heldBefore = new HashSet<KeyCode>();
		internal static bool mouseHeld, mouseHeldBefore;
		internal static Vector3 mouseBefore;
		public static Vector3 mousePosition { get; internal set; }
		public static bool GetKey(KeyCode key) => held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !heldBefore.Contains(key);
		public static bool GetKeyUp(KeyCode key) => !held.Contains(key) && heldBefore.Contains(key);
		public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
		public static bool GetMouseButtonDown(int button) => button == 0 && mouseHeld && !mouseHeldBefore;
		public static bool GetMouseButtonUp(int button) => button == 0 && !mouseHeld && mouseHeldBefore;
		public static int touchCount => mouseHeld || mouseHeldBefore ? 1 : 0;
		public static Touch GetTouch(int index) {
			if (index >= touchCount) throw new ArgumentException("Index out of bounds.");
			Vector2 delta = (Vector2)(mousePosition - mouseBefore);
			TouchPhase phase = !mouseHeldBefore ? TouchPhase.Began : !mouseHeld ? TouchPhase.Ended : delta.sqrMagnitude > 0f ? TouchPhase.Moved : TouchPhase.Stationary;
			return new Touch { position = mousePosition, phase = phase };
		}
		internal static void NextFrame() {
			heldBefore.Clear();
			heldBefore.UnionWith(held);
			mouseHeldBefore = mouseHeld;
			mouseBefore = mousePosition;
		}
		internal static void Clear() { held.Clear(); heldBefore.Clear(); mouseHeld = mouseHeldBefore = false; mousePosition = mouseBefore = Vector3.zero; }
	}

	public static class Debug {
		static string Text(object message) => message == null ? "Null" : message.ToString();
		public static void Log(object message) => EngineHost.Output?.Invoke(Text(message));
		public static void LogError(object message) => EngineHost.Output?.Invoke("Error: " + Text(message));
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	public static class Resources {
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		public static Object Load(string path) { assets.TryGetValue(path, out Object o); return Object.Alive(o) ? o : null; }
		public static void UnloadAsset(Object assetToUnload) { }
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
	}
}
