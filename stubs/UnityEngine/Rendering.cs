// Stands in for Unity's rendering and assets: Camera, Renderer, Material, Shader, Texture2D, TextAsset, Light, QualitySettings, SystemInfo, StaticBatchingUtility (marks the renderers it combines).
using System.Collections.Generic;

namespace UnityEngine {
	public class Camera : Behaviour {
		public bool orthographic;
		public float orthographicSize = 5f, fieldOfView = 60f, nearClipPlane = 0.3f, depth;
		public float aspect => (float)Screen.width / Screen.height;

		public static Camera main {
			get {
				foreach (GameObject go in EngineHost.SceneObjects())
					if (go.tag == "MainCamera" && go.activeInHierarchy) { Camera c = go.GetComponent<Camera>(); if (c != null && c.enabled) return c; }
				return null;
			}
		}

		// Ray from the near plane through the screen point (pixels, origin bottom-left).
		public Ray ScreenPointToRay(Vector3 position) {
			float x = 2f * position.x / Screen.width - 1f, y = 2f * position.y / Screen.height - 1f;
			Transform t = transform;
			if (orthographic)
				return new Ray(t.position + t.right * (x * orthographicSize * aspect) + t.up * (y * orthographicSize) + t.forward * nearClipPlane, t.forward);
			float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			Vector3 local = new Vector3(x * h * aspect, y * h, 1f);
			return new Ray(t.position + t.rotation * local * nearClipPlane, t.rotation * local);
		}
		public Vector3 WorldToScreenPoint(Vector3 position) {
			Vector3 p = transform.InverseTransformDirection(position - transform.position);
			float x, y;
			if (orthographic) { x = p.x / (orthographicSize * aspect); y = p.y / orthographicSize; }
			else { float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); x = p.x / (p.z * h * aspect); y = p.y / (p.z * h); }
			return new Vector3((x + 1f) * 0.5f * Screen.width, (y + 1f) * 0.5f * Screen.height, p.z);
		}
	}

	public class Light : Behaviour { }

	public class Renderer : Component {
		public Material sharedMaterial;
		public bool isPartOfStaticBatch { get; internal set; }
		[System.NonSerialized] bool ownMaterial;
		public Material material {
			get {
				if (!ownMaterial && sharedMaterial != null) { sharedMaterial = new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" }; ownMaterial = true; }
				return sharedMaterial;
			}
			set { sharedMaterial = value; ownMaterial = true; }
		}
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer {
		public Transform[] bones = new Transform[0];
	}
	public class MeshFilter : Component { }

	public class Shader : Object {
		public static Shader Find(string name) => new Shader { name = name };
	}

	public class Material : Object {
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		public Shader shader;
		public Texture mainTexture;
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { name = source.name; CopyPropertiesFromMaterial(source); shader = source.shader; }
		public Material() { }
		public void CopyPropertiesFromMaterial(Material source) {
			mainTexture = source.mainTexture;
			foreach (var f in source.floats) floats[f.Key] = f.Value;
		}
		public void SetFloat(string propertyName, float value) => floats[propertyName] = value;
		public float GetFloat(string propertyName) => floats.TryGetValue(propertyName, out float v) ? v : 0f;
	}

	public class Texture : Object {
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture {
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		// Takes the image's size from its PNG header (IHDR width and height); no pixels are kept.
		public bool LoadImage(byte[] data) {
			if (data == null || data.Length < 24) return false;
			width = System.Buffers.Binary.BinaryPrimitives.ReadInt32BigEndian(new System.ReadOnlySpan<byte>(data, 16, 4));
			height = System.Buffers.Binary.BinaryPrimitives.ReadInt32BigEndian(new System.ReadOnlySpan<byte>(data, 20, 4));
			return true;
		}
	}

	public class TextAsset : Object {
		public byte[] bytes = new byte[0];
	}

	public static class StaticBatchingUtility {
		public static void Combine(GameObject[] gos, GameObject staticBatchRoot) {
			foreach (GameObject go in gos) foreach (Renderer r in go.GetComponentsInChildren<Renderer>()) r.isPartOfStaticBatch = true;
		}
	}

	public static class QualitySettings {
		public static int masterTextureLimit, antiAliasing;
		internal static void ResetDefaults() { masterTextureLimit = 0; antiAliasing = 0; }
	}

	public static class SystemInfo {
		public static string deviceModel, operatingSystem, graphicsDeviceName;
		static SystemInfo() => ResetDefaults();
		internal static void ResetDefaults() {
			deviceModel = "Stand-in Device";
			operatingSystem = System.Environment.OSVersion.ToString();
			graphicsDeviceName = "Stand-in Renderer";
		}
	}
}
