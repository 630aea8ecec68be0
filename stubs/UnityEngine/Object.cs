// Stands in for UnityEngine.Object: identity (destroyed equals null), Destroy at frame end, DontDestroyOnLoad, Find*OfType, Instantiate as a deep clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	public class Object {
		string objectName = "";
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }
		public override string ToString() => name + " (" + GetType().FullName + ")";

		internal static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
		public static implicit operator bool(Object o) => Alive(o);
		public static bool operator ==(Object a, Object b) {
			bool aa = Alive(a), ba = Alive(b);
			return aa && ba ? ReferenceEquals(a, b) : aa == ba;
		}
		public static bool operator !=(Object a, Object b) => !(a == b);

		public static void Destroy(Object obj) => EngineHost.QueueDestroy(obj, 0f);
		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.keepOnLoad = true;
		}

		public static Object[] FindObjectsOfType(Type type) {
			var found = new List<Object>();
			foreach (GameObject go in EngineHost.SceneObjects()) {
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components) if (type.IsInstanceOfType(c) && Alive(c)) found.Add(c);
			}
			return found.ToArray();
		}
		public static Object FindObjectOfType(Type type) { Object[] all = FindObjectsOfType(type); return all.Length > 0 ? all[0] : null; }
		public static T[] FindObjectsOfType<T>() where T : Object => Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o);

		// Deep clone of the hierarchy; references into the cloned hierarchy are remapped to their clones,
		// references outside it are kept, [Serializable] plain objects, arrays and lists are copied, [NonSerialized] fields are not.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null) {
				Object copy = (Object)original.MemberwiseClone();
				copy.destroyed = false;
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject clone = CloneObjects(source, null, map);
			foreach (var pair in new List<KeyValuePair<object, object>>(map))
				if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map);
			clone.name = source.name + "(Clone)";
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			EngineHost.AwakeTree(clone);
			return original is Component ? (Object)map[original] : clone;
		}

		static GameObject CloneObjects(GameObject from, Transform parent, Dictionary<object, object> map) {
			var to = new GameObject(from.name);
			map[from] = to;
			map[from.transform] = to.transform;
			to.tag = from.tag;
			to.layer = from.layer;
			to.activeSelfFlag = from.activeSelf;
			Transform ft = from.transform, tt = to.transform;
			if (parent != null) tt.Attach(parent);
			tt.localPositionValue = ft.localPosition;
			tt.localRotationValue = ft.localRotation;
			tt.localScaleValue = ft.localScale;
			foreach (Component c in from.components) {
				if (c is Transform || !Alive(c)) continue;
				Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
				to.AttachComponent(nc);
				map[c] = nc;
			}
			foreach (Transform child in ft.children) if (Alive(child)) CloneObjects(child.gameObject, tt, map);
			return to;
		}

		// Engine bookkeeping in Component, Behaviour and MonoBehaviour is not copied (only `enabled`).
		static void CopyFields(object from, object to, Dictionary<object, object> map) {
			for (Type t = from.GetType(); t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsDefined(typeof(NonSerializedAttribute), false)) f.SetValue(to, CloneValue(f.GetValue(from), map));
			if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
		}

		static object CloneValue(object v, Dictionary<object, object> map) {
			if (v == null || v is string || v is Type || v is Delegate || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
			if (map.TryGetValue(v, out object mapped)) return mapped;
			if (v is Object) return v;
			Type t = v.GetType();
			if (t.IsValueType && t.Namespace == "UnityEngine") return v;
			if (v is Array a) {
				Array na = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = na;
				for (int i = 0; i < a.Length; i++) na.SetValue(CloneValue(a.GetValue(i), map), i);
				return na;
			}
			if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(List<>) || t.GetGenericTypeDefinition() == typeof(Dictionary<,>))) {
				object nl = Activator.CreateInstance(t);
				map[v] = nl;
				if (v is IDictionary d) foreach (DictionaryEntry e in d) ((IDictionary)nl)[CloneValue(e.Key, map)] = CloneValue(e.Value, map);
				else foreach (object e in (IList)v) ((IList)nl).Add(CloneValue(e, map));
				return nl;
			}
			if (t.IsValueType || (t.IsDefined(typeof(SerializableAttribute), false) && t.Namespace?.StartsWith("System") != true)) {
				object copy = RuntimeHelpers.GetUninitializedObject(t);
				if (!t.IsValueType) map[v] = copy;
				CopyFields(v, copy, map);
				return copy;
			}
			return v;
		}
	}
}
