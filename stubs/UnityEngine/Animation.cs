// Stands in for Unity's legacy animation: Animation, AnimationState, AnimationClip. Nothing is posed: a playing state's
// time advances each frame (Simulation.cs); a looping one wraps, any other stops at its end (normalizedTime exactly 1)
// and stays playing there until it is stopped.
using System.Collections.Generic;

namespace UnityEngine {
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4 }
	public enum AnimationBlendMode { Blend = 0 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public class AnimationClip : Object {
		public float length { get; set; }
		public WrapMode wrapMode;
	}

	[System.Serializable]
	public class AnimationState {
		public AnimationClip clip;
		public string name;
		public bool enabled;
		public float time, speed = 1f, weight;
		public int layer;
		public WrapMode wrapMode;
		public AnimationBlendMode blendMode;
		internal readonly List<(Transform mix, bool recursive)> mixingTransforms = new List<(Transform, bool)>();
		public float length => clip != null ? clip.length : 0f;
		public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
		/// <summary>
		/// Mixing transforms are only recorded in this stub; in Unity they limit the state to those
		/// bones.
		/// </summary>
		public void AddMixingTransform(Transform mix, bool recursive) => mixingTransforms.Add((mix, recursive));
	}

	public class Animation : Behaviour {
		internal readonly List<AnimationState> states = new List<AnimationState>();
		public AnimationClip clip;
		public WrapMode wrapMode;

		public AnimationState this[string name] => states.Find(s => s.name == name);
		public void AddClip(AnimationClip clip, string newName) {
			states.RemoveAll(s => s.name == newName);
			states.Add(new AnimationState { clip = clip, name = newName, wrapMode = clip != null ? clip.wrapMode : WrapMode.Default });
		}

		public bool isPlaying => states.Exists(s => s.enabled);
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }
		public bool Play() => clip != null ? Play(clip.name) : states.Count > 0 && Play(states[0].name);
		public bool Play(string animation) => Play(animation, PlayMode.StopSameLayer);
		public bool Play(string animation, PlayMode mode) {
			AnimationState s = this[animation];
			if (s == null) return false;
			foreach (AnimationState o in states) if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) { o.enabled = false; o.weight = 0f; o.time = 0f; }
			if (!s.enabled) s.time = 0f;
			s.enabled = true;
			s.weight = 1f;
			return true;
		}
		/// <summary>
		/// CrossFade here switches at once, exactly as Play, and ignores fadeLength, where Unity
		/// blends the weights over fadeLength seconds.
		/// </summary>
		public void CrossFade(string animation, float fadeLength) => CrossFade(animation, fadeLength, PlayMode.StopSameLayer);
		public void CrossFade(string animation, float fadeLength, PlayMode mode) => Play(animation, mode);
		/// <summary>
		/// The weight jumps straight to targetWeight and fadeLength is ignored, where Unity moves
		/// the weight toward it over fadeLength seconds.
		/// </summary>
		public void Blend(string animation, float targetWeight, float fadeLength) {
			AnimationState s = this[animation];
			if (s == null) return;
			s.enabled = true;
			s.weight = targetWeight;
		}
		public void Stop() { foreach (AnimationState s in states) { s.enabled = false; s.time = 0f; } }
		public void Stop(string name) { AnimationState s = this[name]; if (s != null) { s.enabled = false; s.time = 0f; } }
		public void Rewind(string name) { AnimationState s = this[name]; if (s != null) s.time = 0f; }
		internal void Advance(float dt) {
			foreach (AnimationState s in states) {
				if (!s.enabled) continue;
				s.time += dt * s.speed;
				WrapMode mode = s.wrapMode == WrapMode.Default ? wrapMode : s.wrapMode;
				// A PingPong state wraps back to zero here, as Loop does, where Unity plays it
				// backwards on alternate passes; a Once state stays enabled at its end, where
				// Unity stops and rewinds it.
				if (mode == WrapMode.Loop || mode == WrapMode.PingPong) { if (s.length > 0f) s.time %= s.length; }
				else if (s.time > s.length) s.time = s.length;
			}
		}
	}
}
