// Stands in for UnityEngine.MonoBehaviour: coroutines (null, WaitForSeconds, AsyncOperation, nested), Invoke on scaled time.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation : YieldInstruction {
		readonly int startFrame = Time.frameCount;
		public bool isDone => Time.frameCount > startFrame;
	}

	public sealed class Coroutine : YieldInstruction {
		internal IEnumerator routine;
		internal string methodName;
		internal object waitingFor;
		internal float resumeTime;
		internal int yieldFrame;
		internal bool done;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal readonly List<(string method, float due, float repeat, int frame)> invokes = new List<(string, float, float, int)>();

		internal override void EngineAwake() => EngineHost.CallMessage(this, "Awake");

		public Coroutine StartCoroutine(IEnumerator routine) => StartCoroutine(routine, null);
		Coroutine StartCoroutine(IEnumerator routine, string methodName) {
			if (!gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { routine = routine, methodName = methodName };
			coroutines.Add(c);
			Advance(c);
			return c;
		}
		public void StopAllCoroutines() { foreach (Coroutine c in coroutines.ToArray()) End(c); }
		void End(Coroutine c) { c.done = true; coroutines.Remove(c); }

		// Runs the routine to its next yield and records what it waits for.
		internal void Advance(Coroutine c) {
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { EngineHost.LogException(e); more = false; }
			if (!more || c.done) { End(c); return; }
			object w = c.routine.Current;
			if (w is IEnumerator nested) w = StartCoroutine(nested);
			if (w is WaitForSeconds wait) c.resumeTime = Time.time + wait.seconds;
			c.waitingFor = w;
			c.yieldFrame = Time.frameCount;
		}
		internal bool Ready(Coroutine c) {
			if (c.yieldFrame >= Time.frameCount) return false;
			switch (c.waitingFor) {
				case WaitForSeconds _: return Time.time >= c.resumeTime;
				case Coroutine inner: return inner.done;
				case AsyncOperation op: return op.isDone;
				default: return true;
			}
		}

		public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0f);
		public void InvokeRepeating(string methodName, float time, float repeatRate) => invokes.Add((methodName, Time.time + time, repeatRate, Time.frameCount));
		public void CancelInvoke() => invokes.Clear();

		// One frame's coroutine resumptions and due Invokes.
		internal void RunScheduled() {
			foreach (Coroutine c in coroutines.ToArray()) if (!c.done && Ready(c)) Advance(c);
			foreach (var inv in invokes.ToArray()) {
				int i = invokes.IndexOf(inv);
				if (i < 0 || inv.frame >= Time.frameCount || Time.time < inv.due) continue;
				if (inv.repeat > 0f) invokes[i] = (inv.method, inv.due + inv.repeat, inv.repeat, Time.frameCount);
				else invokes.RemoveAt(i);
				EngineHost.CallMessage(this, inv.method);
			}
		}
	}
}
