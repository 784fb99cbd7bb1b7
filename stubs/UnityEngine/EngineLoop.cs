// Stand-in for the Unity engine: the frame loop that the host (or a test) drives; not Unity API.
// Step(dt) runs one frame: FixedUpdate steps, trigger messages, Start before a behaviour's first Update, Update, Invoke timers,
// coroutines, animation events, LateUpdate, WaitForEndOfFrame coroutines, then the destroys that are due (the host's frames are
// FrameTime of game time). Reset() destroys every object at once and clears timers and coroutines (an empty scene).
// BasePath holds the folders of Application.*Path; ClickTarget is what a ray hits; KeysUp lasts for one frame (there is
// no mouse or touch); QuitRequested is set by Application.Quit.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		internal sealed class Timer { public MonoBehaviour owner; public string name; public float at, repeat; }
		internal sealed class Pending { public Object obj; public float at; }

		internal static readonly List<GameObject> Objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
		internal static readonly List<Timer> Invokes = new List<Timer>();
		static readonly List<Pending> destroys = new List<Pending>();
		static float fixedAccum;
		static string basePath = Path.Combine(Path.GetTempPath(), "unity-standin");

		public const float FrameTime = 1f / 30f;
		public static string BasePath { get { return basePath; } set { basePath = value; PlayerPrefs.Reload(); } }
		public static GameObject ClickTarget;
		public static readonly HashSet<KeyCode> KeysUp = new HashSet<KeyCode>();
		public static bool QuitRequested;
		public static TextWriter Log = Console.Error;
		public static readonly List<Exception> Exceptions = new List<Exception>();

		public static void Step(float dt)
		{
			Time.Advance(dt);
			fixedAccum += dt * Time.timeScale;
			while (fixedAccum >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0)
			{
				fixedAccum -= Time.fixedDeltaTime;
				Each("FixedUpdate");
			}
			// Physics steps once per frame here, after all of the frame's FixedUpdate calls. Unity
			// instead simulates physics after each fixed step.
			Physics.Step();
			foreach (var mb in Behaviours.ToArray())
				if (!mb.started && mb.on && !mb.destroyed) { mb.started = true; Messages.Call(mb, "Start", null); }
			Each("Update");
			foreach (var t in Invokes.Where(i => i.at <= Time.time).OrderBy(i => i.at).ToList())
			{
				if (!Invokes.Contains(t)) continue;
				if (t.repeat > 0) t.at += t.repeat; else Invokes.Remove(t);
				if (t.owner.destroyed) Invokes.Remove(t);
				else if (!Messages.Call(t.owner, t.name, null)) Debug.LogError("Trying to Invoke method: " + t.name + " couldn't be called.");
			}
			foreach (var c in Coroutines.ToList()) if (!c.done && !(c.wait is WaitForEndOfFrame) && Ready(c)) Resume(c);
			Animator.Advance(Time.deltaTime);
			Each("LateUpdate");
			foreach (var c in Coroutines.ToList()) if (!c.done && c.wait is WaitForEndOfFrame) Resume(c);
			foreach (var p in destroys.Where(p => p.at <= Time.time).ToList()) { destroys.Remove(p); DestroyNow(p.obj); }
			KeysUp.Clear();
		}

		static void Each(string message)
		{
			foreach (var mb in Behaviours.ToArray()) if (mb.started && mb.on && !mb.destroyed) Messages.Call(mb, message, null);
		}

		public static void Reset()
		{
			foreach (var go in Objects.ToList()) if (go.transform.parent == null) DestroyNow(go);
			Objects.Clear(); Behaviours.Clear(); Coroutines.Clear(); Invokes.Clear(); destroys.Clear(); Animator.Playing.Clear();
			Resources.UnloadAll();
			Time.Reset();
			fixedAccum = 0;
			ClickTarget = null; QuitRequested = false;
			KeysUp.Clear();
			Exceptions.Clear();
		}

		internal static void Refresh(GameObject root)
		{
			foreach (var t in root.transform.Subtree())
				foreach (var c in t.go.comps.ToArray()) if (c is MonoBehaviour mb) Refresh(mb);
		}

		internal static void Refresh(MonoBehaviour mb)
		{
			if (mb.destroyed) return;
			if (mb.go.activeInHierarchy && !mb.awoken) { mb.awoken = true; Messages.Call(mb, "Awake", null); }
			if (mb.destroyed) return;
			bool act = mb.go.activeInHierarchy, want = act && mb.enabled;
			if (want && !mb.on) { mb.on = true; Messages.Call(mb, "OnEnable", null); }
			else if (!want && mb.on) { mb.on = false; Messages.Call(mb, "OnDisable", null); }
			if (!act && Coroutines.Count > 0) StopCoroutines(c => c.owner == mb);
		}

		internal static void Destroy(Object obj, float t)
		{
			if (obj) destroys.Add(new Pending { obj = obj, at = Time.time + Math.Max(t, 0) });
		}

		internal static void DestroyNow(Object obj)
		{
			if (!obj) return;
			if (obj is GameObject go)
			{
				var all = go.transform.Subtree();
				var behaviours = all.SelectMany(t => t.go.comps).OfType<MonoBehaviour>().ToList();
				foreach (var mb in behaviours) if (mb.on && !mb.destroyed) { mb.on = false; Messages.Call(mb, "OnDisable", null); }
				foreach (var mb in behaviours) if (mb.awoken && !mb.destroyed) Messages.Call(mb, "OnDestroy", null);
				go.transform.p?.kids.Remove(go.transform);
				foreach (var t in all) { t.go.destroyed = true; foreach (var c in t.go.comps) c.destroyed = true; }
				Objects.RemoveAll(o => o.destroyed);
				Forget(behaviours);
			}
			else if (obj is Component c)
			{
				if (c is Transform) { Debug.LogError("Can't destroy Transform component of " + c.name); return; }
				if (c is MonoBehaviour mb)
				{
					if (mb.on) { mb.on = false; Messages.Call(mb, "OnDisable", null); }
					if (mb.awoken) Messages.Call(mb, "OnDestroy", null);
					Forget(new List<MonoBehaviour> { mb });
				}
				c.destroyed = true;
				c.go.comps.Remove(c);
			}
			else obj.destroyed = true;
		}

		static void Forget(List<MonoBehaviour> gone)
		{
			if (gone.Count == 0) return;
			var set = new HashSet<MonoBehaviour>(gone);
			foreach (var mb in gone) mb.destroyed = true;
			Behaviours.RemoveAll(set.Contains);
			Invokes.RemoveAll(i => set.Contains(i.owner));
			StopCoroutines(c => set.Contains(c.owner));
		}

		internal static void AddInvoke(MonoBehaviour owner, string name, float time, float repeat)
		{
			Invokes.Add(new Timer { owner = owner, name = name, at = Time.time + time, repeat = repeat });
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!owner.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner, routine = routine };
			Coroutines.Add(c);
			Resume(c);
			return c;
		}

		internal static void StopCoroutines(Predicate<Coroutine> which)
		{
			foreach (var c in Coroutines.Where(c => which(c))) c.done = true;
			Coroutines.RemoveAll(which);
		}

		static bool Ready(Coroutine c)
		{
			if (c.frame >= Time.frameCount) return false;
			switch (c.wait)
			{
				case WaitForSeconds _: return Time.time >= c.until - 1e-5f;
				case Coroutine child: return child.done;
				case WWW www: return www.isDone;
				case AsyncOperation op: return op.isDone;
				default: return true;
			}
		}

		static void Resume(Coroutine c)
		{
			c.frame = Time.frameCount;
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (!more || c.done) { c.done = true; Coroutines.Remove(c); return; }
			var w = c.routine.Current;
			if (w is IEnumerator nested) w = StartCoroutine(c.owner, nested) ?? (object)new Coroutine { done = true };
			if (w is WaitForSeconds s) c.until = Time.time + s.seconds;
			c.wait = w;
		}
	}

	static class Messages
	{
		static readonly Dictionary<(Type, string, Type), MethodInfo> cache = new Dictionary<(Type, string, Type), MethodInfo>();

		internal static MethodInfo Find(Type type, string name, Type arg = null)
		{
			if (cache.TryGetValue((type, name, arg), out var m)) return m;
			for (var t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition)
					.OrderBy(x => arg != null && x.GetParameters().Length == 1 && x.GetParameters()[0].ParameterType.IsAssignableFrom(arg) ? 0 : 1)
					.ThenBy(x => x.GetParameters().Length).FirstOrDefault();
			return cache[(type, name, arg)] = m;
		}

		internal static bool Call(MonoBehaviour mb, string name, object arg)
		{
			var m = Find(mb.GetType(), name, arg?.GetType());
			if (m == null) return false;
			try
			{
				var ps = m.GetParameters();
				object[] args = ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
				// Any message method that returns IEnumerator is run as a coroutine here, whatever
				// its name. Unity does this only for Start and some event messages, and it does
				// not run Awake or Update as a coroutine.
				if (m.Invoke(mb, args) is IEnumerator e) mb.StartCoroutine(e);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (ArgumentException e) { Debug.LogException(e); }
			return true;
		}

		internal static bool Send(GameObject go, string name, object arg)
		{
			if (!go.activeInHierarchy) return false;
			bool any = false;
			foreach (var c in go.comps.ToArray()) if (c is MonoBehaviour mb && !mb.destroyed) any |= Call(mb, name, arg);
			return any;
		}
	}
}
