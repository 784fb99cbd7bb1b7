// Stand-in for the Unity engine: MonoBehaviour, coroutines, Invoke timers and yield instructions.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, on;

		public Coroutine StartCoroutine(IEnumerator routine) { return EngineLoop.StartCoroutine(this, routine); }
		public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }
		public void StopAllCoroutines() { EngineLoop.StopCoroutines(c => c.owner == this); }

		public void Invoke(string methodName, float time) { EngineLoop.AddInvoke(this, methodName, time, -1); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineLoop.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke(string methodName) { EngineLoop.Invokes.RemoveAll(i => i.owner == this && i.name == methodName); }
		public bool IsInvoking(string methodName) { return EngineLoop.Invokes.Exists(i => i.owner == this && i.name == methodName); }
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object wait;
		internal float until;
		internal int frame;
		internal bool done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }


	public class AsyncOperation : YieldInstruction
	{
		/// <summary>
		/// Starts as true, so an operation counts as done at once. In Unity it stays false until
		/// the work ends.
		/// </summary>
		public bool isDone { get; internal set; } = true;
	}
}
