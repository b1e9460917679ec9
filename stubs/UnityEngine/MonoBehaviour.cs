// Stands in for Unity's engine (UnityEngine): MonoBehaviour (coroutines, Invoke) and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class MonoBehaviour : Behaviour {
		internal bool awoken, started, onEnabled, pendingAwake;

		public void Invoke(string methodName, float time) { Engine.invokes.Add(new Engine.Invocation { mb = this, method = methodName, due = Time.time + time }); }
		/// <summary>
		/// CancelInvoke here is internal and takes no method name, whereas Unity's CancelInvoke is
		/// public and can also cancel by name. StopAllCoroutines below is likewise internal here
		/// and public in Unity.
		/// </summary>
		internal void CancelInvoke() { Engine.invokes.RemoveAll(i => i.mb == (object)this); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartRoutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value) {
			IEnumerator e = Engine.Call(this, methodName, value, false) as IEnumerator;
			if (e == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			return Engine.StartRoutine(this, e, methodName);
		}
		public void StopCoroutine(string methodName) {
			foreach (Coroutine c in Engine.coroutines) if (c.owner == (object)this && c.method == methodName) c.done = true;
		}
		internal void StopAllCoroutines() {
			foreach (Coroutine c in Engine.coroutines) if (c.owner == (object)this) c.done = true;
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal string method;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal float due;
		internal int frame;
		internal bool atEnd, done;
	}

	public sealed class WaitForSeconds : YieldInstruction {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction {
		internal bool done;
		public bool isDone { get { return done; } }
	}
}
