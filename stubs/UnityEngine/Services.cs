// Stand-in for the Unity engine: Time, Debug, Application, Screen, Input, SystemInfo, Physics, PlayerPrefs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		/// <summary>
		/// Advances only with the frames given to Advance, so it is game frame time, unlike Unity's
		/// wall-clock realtimeSinceStartup.
		/// </summary>
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }
		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt; unscaledTime += dt;
			deltaTime = dt * timeScale; time += deltaTime;
		}
		internal static void Reset() { time = deltaTime = unscaledTime = unscaledDeltaTime = 0; frameCount = 0; timeScale = 1; }
	}

	public static class Debug
	{
		static void Write(string kind, object message) { EngineLoop.Log?.WriteLine(kind + message); }
		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogException(Exception e) { EngineLoop.Exceptions.Add(e); Write("Exception: ", e); }
	}

	public enum RuntimePlatform { WindowsEditor = 7, IPhonePlayer = 8, Android = 11, OSXIPhonePlayer = 8 }

	public static class Application
	{
		static string Dir(string name) { var d = Path.Combine(EngineLoop.BasePath, name); Directory.CreateDirectory(d); return d; }
		/// <summary>
		/// Always Android in this stub; Unity reports the platform actually running.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isPlaying { get { return true; } }
		public static string persistentDataPath { get { return Dir("persistent"); } }
		public static string dataPath { get { return Dir("data"); } }
		public static string streamingAssetsPath { get { return Dir("streaming"); } }
		public static void Quit() { EngineLoop.QuitRequested = true; }
	}

	public struct Resolution
	{
		public int width, height;
	}

	public static class Screen
	{
		public static int width { get; private set; } = 960;
		public static int height { get; private set; } = 640;
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
		/// <summary>
		/// Only stores the size and ignores the fullscreen flag, which Unity also applies.
		/// </summary>
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; }
	}

	public enum KeyCode { Escape = 27 }

	public static class Input
	{
		public static bool GetKeyUp(KeyCode key) { return EngineLoop.KeysUp.Contains(key); }
	}

	public static class SystemInfo
	{
		/// <summary>
		/// Fixed values whatever the host; Unity reads these from the device.
		/// </summary>
		public static string deviceModel { get { return "StandIn Phone"; } }
		public static string deviceUniqueIdentifier { get { return "0123456789abcdef"; } }
		public static int systemMemorySize { get { return 2048; } }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public Transform transform { get { return collider?.transform; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;
		//the click target when its layer is in the mask; else the ray goes on to what the target stands on: the nearest
		//parent in the mask with a collider, hit where the ray meets its level
		static bool Hit(Ray ray, int mask, out RaycastHit hit)
		{
			hit = default;
			var go = EngineLoop.ClickTarget;
			if (!go || !go.activeInHierarchy) return false;
			if (((1 << go.layer) & mask) != 0)
			{
				var col = go.GetComponentInParent<Collider>();
				if (col == null) return false;
				hit = new RaycastHit { collider = col, point = go.transform.position, normal = Vector3.up };
				return true;
			}
			for (var t = go.transform.parent; t != null; t = t.parent)
			{
				var ground = t.GetComponent<Collider>();
				if (ground == null || ((1 << t.gameObject.layer) & mask) == 0) continue;
				new Plane(Vector3.up, t.position).Raycast(ray, out float enter);
				var point = ray.direction.y == 0 ? t.position : ray.GetPoint(enter);
				hit = new RaycastHit { collider = ground, point = point, normal = Vector3.up };
				return true;
			}
			return false;
		}
		/// <summary>
		/// Ignores maxDistance, and the hit can only be the click target or one of its parents;
		/// Unity tests the ray against every collider it crosses.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { return Hit(ray, layerMask, out hitInfo); }
		/// <summary>
		/// Radius and maxDistance are ignored and at most one hit comes back; Unity returns every
		/// collider the sphere sweeps through.
		/// </summary>
		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { return Hit(new Ray(origin, direction), layerMask, out var h) ? new[] { h } : new RaycastHit[0]; }

		internal static readonly HashSet<Collider> Triggers = new HashSet<Collider>();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		//the frame's physics: OnTriggerEnter/OnTriggerExit(other) to both sides of each pair of box colliders that begins or
		//ends overlapping (their boxes along the axes), one of them a trigger, one with a Rigidbody and not both on the same
		internal static void Step()
		{
			Triggers.RemoveWhere(c => c.destroyed || !c.isTrigger);
			if (Triggers.Count == 0 && touching.Count == 0) return;
			var boxes = EngineLoop.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.comps.OfType<BoxCollider>()).Where(c => c.enabled).ToList();
			var now = new HashSet<(Collider, Collider)>();
			foreach (var t in Triggers.OfType<BoxCollider>().Where(boxes.Contains))
				foreach (var c in boxes)
				{
					Rigidbody a = t.attachedRigidbody, b = c.attachedRigidbody;
					if (c != t && (a != null || b != null) && a != b && Overlap(t, c)) now.Add(t.GetInstanceID() < c.GetInstanceID() ? (t, c) : (c, t));
				}
			foreach (var (x, y) in now.Except(touching)) { Messages.Send(x.gameObject, "OnTriggerEnter", y); Messages.Send(y.gameObject, "OnTriggerEnter", x); }
			foreach (var (x, y) in touching.Except(now).Where(p => !p.Item1.destroyed && !p.Item2.destroyed)) { Messages.Send(x.gameObject, "OnTriggerExit", y); Messages.Send(y.gameObject, "OnTriggerExit", x); }
			touching = now;
		}

		static bool Overlap(BoxCollider a, BoxCollider b)
		{
			Vector3 d = a.transform.TransformPoint(a.center) - b.transform.TransformPoint(b.center);
			Vector3 s = (Vector3.Scale(a.size, a.transform.lossyScale) + Vector3.Scale(b.size, b.transform.lossyScale)) / 2;
			return Mathf.Abs(d.x) < Mathf.Abs(s.x) && Mathf.Abs(d.y) < Mathf.Abs(s.y) && Mathf.Abs(d.z) < Mathf.Abs(s.z);
		}
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }
		static Dictionary<string, string> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, string>();
				if (File.Exists(FilePath))
					foreach (var line in File.ReadAllLines(FilePath))
					{
						int i = line.IndexOf('\t');
						if (i > 0) values[line.Substring(0, i)] = line.Substring(i + 1).Replace("\\n", "\n").Replace("\\\\", "\\");
					}
				return values;
			}
		}
		internal static void Reload() { values = null; }
		static string Get(string key) { return Values.TryGetValue(key, out var v) ? v : null; }
		public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		/// <summary>
		/// Writes the file on every set; Unity keeps changes in memory until Save or quit.
		/// </summary>
		static void Set(string key, string value) { Values[key] = value; Save(); }
		public static int GetInt(string key, int defaultValue = 0) { return int.TryParse(Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Get(key) ?? defaultValue; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void Save()
		{
			File.WriteAllLines(FilePath, Values.Select(kv => kv.Key + "\t" + kv.Value.Replace("\\", "\\\\").Replace("\n", "\\n")));
		}
	}
}
