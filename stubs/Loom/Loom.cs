// Stands in for Loom (Frankfort.Threading): work runs on its own thread; calls dispatched from there run in the frame
// loop's Update (any thread but Loom's own counts as the main thread); as in Unity, a thread's exception is logged.
// Every caller starts its thread at once and none waits for a dispatched call, so autoStartThread and waitForExecution
// are not read. The threads' work runs one at a time: the client's start hands its tables between two of them without
// a lock, which, run side by side in one frame, now and then lost the count that opens the login. Loom is in the global namespace so that it is reached with and without "using Frankfort.Threading;".
using System;
using System.Collections.Concurrent;
using System.Threading;
using Frankfort.Threading;
using UnityEngine;

public static class Loom
{
	static readonly ConcurrentQueue<Action> queue = new ConcurrentQueue<Action>();
	static MainThreadDispatcher dispatcher;
	[ThreadStatic] static bool isWorker;
	static int running;
	static readonly object oneAtATime = new object();

	//worker threads started and not yet finished (the host waits for them between frames)
	public static int Running { get { return Volatile.Read(ref running); } }

	public static Thread StartSingleThread(ThreadStart targetMethod, System.Threading.ThreadPriority priority = System.Threading.ThreadPriority.Normal, bool autoStartThread = true)
	{
		if (!isWorker && dispatcher == null) dispatcher = new GameObject("Loom").AddComponent<MainThreadDispatcher>();
		Thread thread = new Thread(() =>
		{
			isWorker = true;
			try { lock (oneAtATime) targetMethod(); }
			catch (Exception e) { Debug.LogException(e); }
			finally { Interlocked.Decrement(ref running); }
		}) { Priority = priority, IsBackground = true };
		Interlocked.Increment(ref running);
		thread.Start();
		return thread;
	}

	public static void DispatchToMainThread(ThreadDispatchDelegate dispatchCall, bool waitForExecution = false, bool safeMode = true)
	{
		Action call = () =>
		{
			try { dispatchCall(); }
			catch (Exception e) when (safeMode) { Debug.LogException(e); }
		};
		if (CheckIfMainThread()) call();
		else queue.Enqueue(call);
	}

	public static bool CheckIfMainThread()
	{
		return !isWorker;
	}

	internal static void RunQueued()
	{
		Action call;
		while (queue.TryDequeue(out call)) call();
	}
}

namespace Frankfort.Threading
{
	public delegate void ThreadDispatchDelegate();

	public class MainThreadDispatcher : MonoBehaviour
	{
		void Update()
		{
			Loom.RunQueued();
		}
	}
}
