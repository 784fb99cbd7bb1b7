// Stand-in for the Unity engine: rendering, physics, audio and animation components; they only hold their values
// (an Animator also plays the states its controller's text names and sends their events).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2 }

	public class Camera : Behaviour
	{
		public int cullingMask { get; set; } = -1;
		public float depth { get; set; }
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5;
		public float fieldOfView { get; set; } = 60;
		public Color backgroundColor { get; set; }
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public RenderTexture targetTexture { get; set; }
		/// <summary>
		/// Treats a perspective camera as an orthographic one of size 5 and ignores fieldOfView.
		/// Unity projects through the camera's frustum, so screen and world points here differ from
		/// Unity's for perspective cameras.
		/// </summary>
		float Unit { get { return (orthographic ? orthographicSize : 5f) * 2 / Screen.height; } }
		public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(p), transform.forward); }
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			return transform.TransformPoint(new Vector3((p.x - Screen.width / 2f) * Unit, (p.y - Screen.height / 2f) * Unit, p.z));
		}
		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			var l = transform.InverseTransformPoint(w);
			return new Vector3(l.x / Unit + Screen.width / 2f, l.y / Unit + Screen.height / 2f, l.z);
		}
	}

	public class Collider : Component
	{
		bool trigger;
		public bool enabled { get; set; } = true;
		public bool isTrigger { get { return trigger; } set { trigger = value; if (value) Physics.Triggers.Add(this); } }
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
	}
	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
	}
	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
	}

	public class Rigidbody : Component
	{
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public float mass { get; set; } = 1;
		public float drag { get; set; }
		public void Sleep() { }
	}

	public class Renderer : Component
	{
		Material[] mats = new Material[0];
		public bool enabled { get; set; } = true;
		public Material sharedMaterial { get { return mats.Length > 0 ? mats[0] : null; } set { mats = new[] { value }; } }
		public Material[] sharedMaterials { get { return mats; } set { mats = value ?? new Material[0]; } }
		/// <summary>
		/// Returns the shared material itself, so a change made through it also shows in
		/// sharedMaterial. Unity gives each renderer its own copy on first access.
		/// </summary>
		public Material material { get { if (mats.Length == 0) mats = new[] { new Material((Shader)null) }; return mats[0]; } set { sharedMaterial = value; } }
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public class ParticleRenderer : Renderer { }
	public class MeshFilter : Component { }

	public class ParticleSystem : Component
	{
		public float startSize { get; set; } = 1;
		public float duration { get; set; } = 5;
		public void Clear() { }
	}

	public class AudioListener : Behaviour
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1;
		public float pitch { get; set; } = 1;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float time { get; set; }
		public bool isPlaying { get; private set; }
		/// <summary>
		/// Only raises isPlaying. It stays true until Stop is called, whereas Unity clears it when
		/// a clip that does not loop reaches its end.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class AudioClip : Object
	{
	}

	//a controller's states come from the text asset of its name, one a line: "state: param op value | time function arg, ..."
	//(op = != > <); the first state whose condition holds plays, its events go to the animator's object by SendMessage
	public class RuntimeAnimatorController : Object
	{
		internal sealed class State { public string name, param, op, value; public List<(float time, string fn, object arg)> events = new List<(float, string, object)>(); }
		internal readonly List<State> states = new List<State>();

		internal void Read(TextAsset text)
		{
			foreach (var raw in text == null ? new string[0] : text.text.Split('\n'))
			{
				var parts = raw.Split('|');
				var head = parts[0].Split(':');
				if (head.Length < 2 || raw.TrimStart().StartsWith("#")) continue;
				var cond = head[1].Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
				var st = new State { name = head[0].Trim(), param = cond[0], op = cond[1], value = cond[2] };
				foreach (var e in parts.Length > 1 ? parts[1].Split(',') : new string[0])
				{
					var w = e.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
					object arg = w.Length < 3 ? null : int.TryParse(w[2], out int i) ? i : float.TryParse(w[2], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float f) ? (object)f : w[2];
					st.events.Add((float.Parse(w[0], System.Globalization.CultureInfo.InvariantCulture), w[1], arg));
				}
				states.Add(st);
			}
		}

		internal State Playing(Dictionary<string, object> ps)
		{
			foreach (var st in states)
			{
				ps.TryGetValue(st.param, out var v);
				double a = v is bool b ? (b ? 1 : 0) : System.Convert.ToDouble(v ?? 0), c = st.value == "true" ? 1 : st.value == "false" ? 0 : double.Parse(st.value, System.Globalization.CultureInfo.InvariantCulture);
				if (st.op == "=" ? a == c : st.op == "!=" ? a != c : st.op == ">" ? a > c : a < c) return st;
			}
			return null;
		}
	}

	public struct AnimatorStateInfo
	{
		internal string state;
		public bool IsName(string name) { return state != null && (state == name || state.EndsWith("." + name) || name.EndsWith("." + state)); }
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		string state;
		RuntimeAnimatorController controller;
		//a controller set plays its state whose condition holds (as Unity its default state)
		public RuntimeAnimatorController runtimeAnimatorController { get { return controller; } set { controller = value; Enter(); } }
		public float speed { get; set; } = 1;
		T Get<T>(string name) { return parameters.TryGetValue(name, out var v) && v is T t ? t : default; }
		public void SetBool(string name, bool value) { Set(name, value); }
		public bool GetBool(string name) { return Get<bool>(name); }
		public void SetInteger(string name, int value) { Set(name, value); }
		public void SetFloat(string name, float value) { Set(name, value); }
		public float GetFloat(string name) { return Get<float>(name); }
		public void Play(string stateName, int layer = -1, float normalizedTime = 0) { state = stateName; events = null; }

		//animators whose state has events still to come; the frame loop advances them
		internal static readonly List<Animator> Playing = new List<Animator>();
		List<(float time, string fn, object arg)> events;
		float clipTime;
		int entered;

		void Set(string name, object value)
		{
			parameters[name] = value;
			Enter();
		}

		void Enter()
		{
			var st = runtimeAnimatorController?.Playing(parameters);
			if (st == null || st.name == state) { if (st == null && runtimeAnimatorController != null) state = null; return; }
			state = st.name; clipTime = 0; entered++;
			events = st.events.OrderBy(e => e.time).ToList();
			if (events.Count > 0 && !Playing.Contains(this)) Playing.Add(this);
		}

		internal void Cloned() { if (events != null && events.Count > 0) Playing.Add(this); }

		internal static void Advance(float dt)
		{
			foreach (var a in Playing.ToArray())
			{
				if (a.destroyed || a.events == null || a.events.Count == 0) { Playing.Remove(a); continue; }
				if (!a.go.activeInHierarchy || !a.enabled) continue;
				a.clipTime += dt * a.speed;
				for (int at = a.entered; a.entered == at && a.events.Count > 0 && a.events[0].time <= a.clipTime;)
				{
					var e = a.events[0];
					a.events.RemoveAt(0);
					a.go.SendMessage(e.fn, e.arg, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
		/// <summary>
		/// The hash is stored as its decimal text, so IsName afterwards matches only that text and
		/// not the state's name. Unity compares by hash.
		/// </summary>
		public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0) { Play(stateNameHash.ToString(), layer, normalizedTime); }
		/// <summary>
		/// Empty here, unlike Unity, where this advances the animator by deltaTime. Events are
		/// played only by Advance.
		/// </summary>
		public void Update(float deltaTime) { }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { state = state }; }
	}

	public class AnimationState
	{
		public string name { get; set; }
		public float speed { get; set; } = 1;
		public float time { get; set; }
	}

	public class Animation : Behaviour, System.Collections.IEnumerable
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		/// <summary>
		/// Nothing ever fills states, so enumerating gives no AnimationState. Unity enumerates one
		/// state for each clip.
		/// </summary>
		public System.Collections.IEnumerator GetEnumerator() { return states.Values.GetEnumerator(); }
	}
}

namespace UnityEngine.Rendering { static class Namespace { } }
