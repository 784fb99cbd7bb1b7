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
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static float timeSinceLevelLoad { get { return time; } }
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float fixedTime { get { return time; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float maximumDeltaTime { get; set; } = 0.3333333f;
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

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		public static bool isDebugBuild { get { return true; } }
		static void Write(string kind, object message) { EngineLoop.Log?.WriteLine(kind + message); }
		public static void Log(object message) { Write("", message); }
		public static void Log(object message, Object context) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogError(object message, Object context) { Write("Error: ", message); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
		public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
		public static void LogException(Exception e) { EngineLoop.Exceptions.Add(e); Write("Exception: ", e); }
		public static void LogException(Exception e, Object context) { LogException(e); }
		public static void Assert(bool condition) { if (!condition) LogError("Assertion failed"); }
		public static void Assert(bool condition, object message) { if (!condition) LogError(message); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0) { }
		public static void Break() { }
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, WebGLPlayer = 17, OSXIPhonePlayer = 8 }
	public enum SystemLanguage { ChineseSimplified = 40, ChineseTraditional = 41, English = 10, Japanese = 22, Korean = 23, Chinese = 6, Unknown = 43 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		static string Dir(string name) { var d = Path.Combine(EngineLoop.BasePath, name); Directory.CreateDirectory(d); return d; }
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool isMobilePlatform { get { return true; } }
		public static string persistentDataPath { get { return Dir("persistent"); } }
		public static string dataPath { get { return Dir("data"); } }
		public static string streamingAssetsPath { get { return Dir("streaming"); } }
		public static string temporaryCachePath { get { return Dir("cache"); } }
		public static string version { get { return "1.0"; } }
		public static string unityVersion { get { return "5.3.4f1"; } }
		public static string bundleIdentifier { get { return "com.game.client"; } }
		public static string identifier { get { return bundleIdentifier; } }
		public static string loadedLevelName { get; internal set; } = "";
		public static int loadedLevel { get; internal set; }
		public static int targetFrameRate { get; set; } = 30;
		public static bool runInBackground { get; set; }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.ChineseSimplified; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		public static void OpenURL(string url) { }
		public static void Quit() { EngineLoop.QuitRequested = true; }
		public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
		public static void LoadLevel(int index) { SceneManagement.SceneManager.LoadScene(index); }
		public static AsyncOperation LoadLevelAsync(string name) { SceneManagement.SceneManager.LoadScene(name); return new AsyncOperation(); }
	}

	public struct Resolution
	{
		public int width, height, refreshRate;
	}

	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = 3 }

	public static class Screen
	{
		public static int width { get; private set; } = 960;
		public static int height { get; private set; } = 640;
		public static bool fullScreen { get; set; } = true;
		public static float dpi { get { return 160; } }
		public static int sleepTimeout { get; set; }
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
		public static Resolution[] resolutions { get { return new[] { currentResolution }; } }
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
		public static void SetResolution(int w, int h, bool full, int refreshRate) { SetResolution(w, h, full); }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt, Menu = 319, Mouse0 = 323, Mouse1, Mouse2
	}
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		public static bool GetKey(KeyCode key) { return EngineLoop.KeysDown.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return EngineLoop.KeysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return EngineLoop.KeysUp.Contains(key); }
		public static bool GetMouseButton(int button) { return false; }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetMouseButtonUp(int button) { return false; }
		public static bool anyKey { get { return EngineLoop.KeysDown.Count > 0; } }
		public static bool anyKeyDown { get { return EngineLoop.KeysDown.Count > 0; } }
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static int touchCount { get { return 0; } }
		public static Touch[] touches { get { return new Touch[0]; } }
		public static Touch GetTouch(int index) { throw new ArgumentOutOfRangeException(nameof(index)); }
		public static bool multiTouchEnabled { get; set; } = true;
		public static float GetAxis(string axisName) { return 0; }
		public static Vector3 acceleration { get { return Vector3.zero; } }
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return "StandIn Phone"; } }
		public static string deviceName { get { return "StandIn"; } }
		public static string deviceUniqueIdentifier { get { return "0123456789abcdef"; } }
		public static string operatingSystem { get { return "Android OS 6.0"; } }
		public static int systemMemorySize { get { return 2048; } }
		public static int graphicsMemorySize { get { return 512; } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
		public static string graphicsDeviceName { get { return "StandIn GPU"; } }
		public static bool supportsRenderTextures { get { return true; } }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Transform transform { get { return collider?.transform; } }
		public Rigidbody rigidbody { get { return collider?.GetComponent<Rigidbody>(); } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;
		public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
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
				float d = ray.direction.y;
				var point = d == 0 ? t.position : ray.origin + ray.direction * ((t.position.y - ray.origin.y) / d);
				hit = new RaycastHit { collider = ground, point = point, normal = Vector3.up };
				return true;
			}
			return false;
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { return Hit(ray, layerMask, out hitInfo); }
		public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { return Hit(ray, layerMask, out _); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { return Hit(new Ray(origin, direction), layerMask, out hitInfo); }
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { return Hit(new Ray(origin, direction), layerMask, out _); }
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { return Hit(ray, layerMask, out var h) ? new[] { h } : new RaycastHit[0]; }
		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { return Hit(new Ray(origin, direction), layerMask, out var h) ? new[] { h } : new RaycastHit[0]; }
		public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { return Hit(ray, layerMask, out var h) ? new[] { h } : new RaycastHit[0]; }
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) { }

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
		public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		static void Set(string key, string value) { Values[key] = value; Save(); }
		public static int GetInt(string key, int defaultValue = 0) { return int.TryParse(Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0) { return float.TryParse(Get(key), NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Get(key) ?? defaultValue; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }
		public static void Save()
		{
			File.WriteAllLines(FilePath, Values.Select(kv => kv.Key + "\t" + kv.Value.Replace("\\", "\\\\").Replace("\n", "\\n")));
		}
	}
}
