// The host side of the engine stand-in: scene registry, frame loop, input and platform settings, message delivery.
//
// Host API (static class UnityEngine.EngineHost):
//   FrameSeconds                      real seconds per Step (1/60).
//   Reset()                           destroys every scene object (DontDestroyOnLoad too) and forgets registered scenes,
//                                     Resources, pending loads/destroys and input; time 0, timeScale 1, platform OSXEditor,
//                                     loadedLevel 0, Physics.gravity (0,-9.81,0), Screen 1024x768, Random seed 0.
//   RegisterScene(index, name, build) the builder creates scene `index`'s objects; Awake runs after it returns.
//   LoadFirstScene(index)             builds that scene now (Awake now, Start on the first Step).
//   Step() / Step(frames)             one frame: pending LoadLevel swap, time advance, Simulation.Step, Start, Update,
//                                     coroutines and Invokes, LateUpdate, end-of-frame Destroy, input edges roll over.
//   SetKey(key, held)                 Input.GetKey/GetKeyDown/GetKeyUp come from held-state changes between frames.
//   SetMouse(position, buttonHeld)    mouse button 0; Input.mousePosition, GetMouseButton*(0), touchCount/GetTouch(0).
//   SetPlatform(platform), SetScreen(width, height)
//   AddResource(path, asset)          what Resources.Load(path) returns; a GameObject (or a component's) hierarchy given
//                                     here becomes an asset (MakeAsset).
//   MakeAsset(gameObject)             takes the hierarchy out of the scene: Find, the frame loop and loads no longer see it,
//                                     Destroy refuses it, Instantiate clones it into the scene. Call it on a prefab's root
//                                     before adding components, so no Awake runs on the prefab; children parented
//                                     under an asset become assets too.
//   FrameCount                        frames stepped since Reset.
//   Output                            where Debug.Log/LogError lines go (Console.WriteLine again after Reset).
//   LogException(e)                   logs an exception as the engine logs a script's (Debug.LogError: type, message, stack).
// SetActive(false) sends OnDisable to the enabled scripts it deactivates.
// Exceptions thrown by engine-called messages (Awake, Start, Update, LateUpdate, coroutines, Invoke) are logged through
// Debug.LogError and the frame goes on, as in Unity; SendMessage lets them through unwrapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public static class EngineHost {
		public const float FrameSeconds = 1f / 60f;
		public static Action<string> Output = Console.WriteLine;
		public static int FrameCount => Time.frameCount;

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
		static readonly List<(Object target, float due)> destroyQueue = new List<(Object, float)>();
		static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
		internal static int pendingLevel = -1;
		static bool building;

		public static void Reset() {
			Output = Console.WriteLine;
			foreach (GameObject go in objects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
			objects.Clear();
			scenes.Clear();
			destroyQueue.Clear();
			Resources.assets.Clear();
			pendingLevel = -1;
			building = false;
			Input.Clear();
			Time.time = Time.deltaTime = Time.realtimeSinceStartup = 0f;
			Time.frameCount = 0;
			Time.timeScale = 1f;
			Application.platform = RuntimePlatform.OSXEditor;
			Application.loadedLevel = 0;
			Application.loadedLevelName = "";
			Application.targetFrameRate = -1;
			Application.backgroundLoadingPriority = ThreadPriority.Normal;
			Physics.gravity = new Vector3(0f, -9.81f, 0f);
			SetScreen(1024, 768);
			Random.seed = 0;
			SystemInfo.ResetDefaults();
			QualitySettings.ResetDefaults();
			Simulation.Reset();
		}

		public static void RegisterScene(int index, string name, Action build) => scenes[index] = (name, build);
		public static void LoadFirstScene(int index) {
			SetLevel(index);
			Build(index);
		}
		internal static void RequestLoad(int index) {
			SetLevel(index);
			pendingLevel = index;
		}
		static void SetLevel(int index) {
			Application.loadedLevel = index;
			Application.loadedLevelName = scenes.TryGetValue(index, out var s) ? s.name : "";
		}
		static void Build(int index) {
			building = true;
			try { if (scenes.TryGetValue(index, out var s)) s.build?.Invoke(); }
			finally { building = false; }
			foreach (GameObject go in objects.ToArray()) if (go.transform.parent == null) AwakeTree(go);
		}

		public static void Step() {
			if (pendingLevel >= 0) {
				int level = pendingLevel;
				pendingLevel = -1;
				foreach (GameObject go in objects.ToArray()) if (go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
				Build(level);
			}
			Time.frameCount++;
			Time.deltaTime = FrameSeconds * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.realtimeSinceStartup += FrameSeconds;
			Simulation.Step(Time.deltaTime, FrameSeconds);
			List<MonoBehaviour> behaviours = Behaviours();
			foreach (MonoBehaviour mb in behaviours) if (!mb.started && Runnable(mb)) RunStart(mb);
			foreach (MonoBehaviour mb in behaviours) if (mb.started && Runnable(mb)) CallMessage(mb, "Update");
			foreach (MonoBehaviour mb in Behaviours()) if (Object.Alive(mb) && mb.gameObject.activeInHierarchy) mb.RunScheduled();
			foreach (MonoBehaviour mb in Behaviours()) if (mb.started && Runnable(mb)) CallMessage(mb, "LateUpdate");
			foreach (var d in destroyQueue.ToArray())
				if (d.due <= Time.time) { destroyQueue.Remove(d); DestroyNow(d.target); }
			Input.NextFrame();
		}
		public static void Step(int frames) { for (int i = 0; i < frames; i++) Step(); }

		public static void SetKey(KeyCode key, bool held) { if (held) Input.held.Add(key); else Input.held.Remove(key); }
		public static void SetMouse(Vector3 screenPosition, bool buttonHeld) { Input.mousePosition = screenPosition; Input.mouseHeld = buttonHeld; }
		public static void SetPlatform(RuntimePlatform platform) => Application.platform = platform;
		public static void SetScreen(int width, int height) => Screen.SetResolution(width, height, false);
		public static void AddResource(string path, Object asset) {
			Resources.assets[path] = asset;
			GameObject go = asset as GameObject ?? (asset as Component)?.gameObject;
			if (go != null) MakeAsset(go.transform.root.gameObject);
		}
		public static void MakeAsset(GameObject go) {
			go.isAsset = true;
			objects.Remove(go);
			foreach (Transform child in go.transform.children) MakeAsset(child.gameObject);
		}

		internal static void Register(GameObject go) => objects.Add(go);
		internal static List<GameObject> SceneObjects() => objects;
		static List<MonoBehaviour> Behaviours() {
			var list = new List<MonoBehaviour>();
			foreach (GameObject go in objects) foreach (Component c in go.components) if (c is MonoBehaviour mb) list.Add(mb);
			return list;
		}
		static bool Runnable(MonoBehaviour mb) => Object.Alive(mb) && mb.enabled && mb.awoken && mb.gameObject.activeInHierarchy;
		static void RunStart(MonoBehaviour mb) {
			mb.started = true;
			if (CallMessage(mb, "Start") is IEnumerator routine) mb.StartCoroutine(routine);
		}

		// Awake for every not yet awoken component in the active part of the hierarchy (deferred while a scene builds).
		internal static void AwakeTree(GameObject go) {
			if (!building && !go.isAsset && Object.Alive(go) && go.activeInHierarchy) AwakeActive(go.transform);
		}
		static void AwakeActive(Transform t) {
			if (!t.gameObject.activeSelf) return;
			foreach (Component c in t.gameObject.components.ToArray())
				if (!c.awoken && Object.Alive(c)) { c.awoken = true; c.EngineAwake(); }
			foreach (Transform child in t.children.ToArray()) AwakeActive(child);
		}
		internal static void ActiveChanged(GameObject go, bool wasActive) {
			bool now = go.activeInHierarchy;
			if (now && !wasActive) AwakeTree(go);
			if (!now && wasActive)
				foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>(true)) {
					mb.StopAllCoroutines();
					if (mb.awoken && mb.enabled && (mb.gameObject == go || mb.gameObject.activeSelf)) CallMessage(mb, "OnDisable");
				}
		}

		internal static void QueueDestroy(Object target, float delay) {
			if (!Object.Alive(target)) return;
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null && go.isAsset) { Debug.LogError("Destroying assets is not permitted to avoid data loss."); return; }
			destroyQueue.Add((target, Time.time + delay));
		}
		internal static void DestroyNow(Object target) {
			if (!Object.Alive(target)) return;
			if (target is Transform t) target = t.gameObject;
			if (target is GameObject go) {
				go.transform.parent?.children.Remove(go.transform);
				DestroyTree(go);
			} else if (target is Component c) {
				c.gameObject.components.Remove(c);
				Retire(c);
			} else target.destroyed = true;
		}
		static void DestroyTree(GameObject go) {
			foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
			foreach (Component c in go.components) Retire(c);
			go.destroyed = true;
			objects.Remove(go);
		}
		static void Retire(Component c) {
			c.destroyed = true;
			if (c is MonoBehaviour mb) { mb.StopAllCoroutines(); mb.CancelInvoke(); }
		}

		// Messages by name: public and private methods of the script and its base classes.
		static MethodInfo[] Methods(Type type, string name) {
			if (methodCache.TryGetValue((type, name), out MethodInfo[] found)) return found;
			var list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !list.Exists(o => o.GetBaseDefinition() == m.GetBaseDefinition())) list.Add(m);
			return methodCache[(type, name)] = list.ToArray();
		}
		static MethodInfo Pick(Type type, string name, object value, out object[] args) {
			MethodInfo none = null, one = null;
			foreach (MethodInfo m in Methods(type, name)) {
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0) none = none ?? m;
				else if (value == null || ps[0].ParameterType.IsInstanceOfType(value)) one = one ?? m;
			}
			if (one != null && (value != null || none == null)) {
				Type p = one.GetParameters()[0].ParameterType;
				args = new[] { value ?? (p.IsValueType ? Activator.CreateInstance(p) : null) };
				return one;
			}
			args = null;
			return none;
		}
		internal static object Invoke(MonoBehaviour mb, string name, object value, out bool found) {
			MethodInfo m = Pick(mb.GetType(), name, value, out object[] args);
			found = m != null;
			return m?.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null);
		}
		internal static bool Deliver(GameObject go, string name, object value) {
			if (!Object.Alive(go) || !go.activeInHierarchy) return false;
			bool received = false;
			foreach (Component c in go.components.ToArray()) {
				if (!(c is MonoBehaviour mb) || !Object.Alive(mb)) continue;
				Invoke(mb, name, value, out bool found);
				received |= found;
			}
			return received;
		}
		internal static object CallMessage(MonoBehaviour mb, string name) {
			try { return Invoke(mb, name, null, out _); }
			catch (Exception e) { LogException(e); return null; }
		}
		public static void LogException(Exception e) => Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
	}
}
