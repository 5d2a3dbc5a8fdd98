// Stand-in for UnityEngine.MonoBehaviour: coroutines, Invoke and print; the engine loop calls its
// messages in Unity's order.
using System.Collections;

namespace UnityEngine {
	public class YieldInstruction {
	}

	public sealed class WaitForSeconds : YieldInstruction {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction {
	}

	public sealed class WaitForFixedUpdate : YieldInstruction {
	}

	public sealed class Coroutine : YieldInstruction {
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal bool done;
		internal object waitingFor;
		internal float resumeTime;
		internal int resumeFrame;
		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }
	}

	public class MonoBehaviour : Behaviour {
		public Coroutine StartCoroutine(IEnumerator routine) {
			return Engine.startCoroutine(this, routine);
		}

		public Coroutine StartCoroutine(string methodName) {
			return Engine.startCoroutine(this, (IEnumerator)Engine.invokeMethod(this, methodName, null));
		}

		public void StopCoroutine(IEnumerator routine) {
			Engine.stopCoroutines(this, routine, null);
		}

		public void StopCoroutine(Coroutine routine) {
			if(routine != null) routine.done = true;
		}

		public void StopCoroutine(string methodName) {
			Engine.stopCoroutines(this, null, methodName);
		}

		public void StopAllCoroutines() {
			Engine.stopCoroutines(this, null, null);
		}

		public void Invoke(string methodName, float time) {
			Engine.invoke(this, methodName, time, -1f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate) {
			Engine.invoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke() {
			Engine.cancelInvoke(this, null);
		}

		public void CancelInvoke(string methodName) {
			Engine.cancelInvoke(this, methodName);
		}

		public bool IsInvoking(string methodName) {
			return Engine.isInvoking(this, methodName);
		}

		public static void print(object message) {
			Debug.Log(message);
		}
	}

	public class ScriptableObject : Object {
		/// <summary>
		/// This stub requires T to have a public parameterless constructor and builds it with new;
		/// Unity's CreateInstance&lt;T&gt; has no such constraint.
		/// </summary>
		public static T CreateInstance<T>() where T : ScriptableObject, new() {
			return new T();
		}
	}
}
