// Stand-in for the Unity engine: Resources, loading views (prefabs as text), text assets and blank art placeholders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{

	public static class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		static bool dllsLoaded;
		public static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		/// <summary>
		/// This stub does nothing and returns a fresh AsyncOperation. Unity's version unloads the
		/// assets that are no longer referenced.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
		internal static void UnloadAll() { cache.Clear(); }

		/// <summary>
		/// This stub reads loose files under Root, the Resources folder beside the running program,
		/// rather than Unity's built assets. It tries the bare path first, then the path with .txt,
		/// .json and .bytes appended.
		/// </summary>
		public static Object Load(string path, Type type)
		{
			string file = Path.Combine(Root, path);
			bool view = type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
			if (type == typeof(Object) || type == typeof(TextAsset) || view)
			{
				if (!view || !cache.TryGetValue(path, out var o) || !o)
				{
					string text = new[] { file, file + ".txt", file + ".json", file + ".bytes" }.FirstOrDefault(File.Exists);
					bool isView = file + ".txt" == text && File.ReadLines(text).FirstOrDefault()?.StartsWith(":") == true;
					if (text != null && (type == typeof(TextAsset) || !view && !isView)) return new TextAsset(File.ReadAllBytes(text)) { name = Path.GetFileName(path) };
					if (type == typeof(TextAsset)) return null;
					if (!cache.TryGetValue(path, out o) || !o) cache[path] = o = ParseView(path, isView ? File.ReadAllLines(text) : new string[0]);
				}
				var go = (GameObject)o;
				if (!typeof(Component).IsAssignableFrom(type)) return go;
				// If the view's root lacks the requested component type, this stub adds one and
				// returns it. Unity returns null when the prefab's root has no such component.
				return go.GetComponent(type) ?? go.AddRaw(type);
			}
			// Any type other than Object, TextAsset, GameObject or a Component gets a blank
			// placeholder named after the last part of the path, even when no file exists there.
			// Unity returns null for a path with no asset.
			return Placeholder(type, Path.GetFileName(path));
		}

		static Object Placeholder(Type type, string name)
		{
			Object o = type == typeof(Material) ? new Material(Shader.Find(name))
				: type == typeof(Texture) || type == typeof(Texture2D) ? new Texture2D(1, 1)
				: type == typeof(RenderTexture) ? new RenderTexture(1, 1, 0)
				: (Object)Activator.CreateInstance(type, true);
			o.name = name;
			if (o is RuntimeAnimatorController c) c.Read(Load(name, typeof(TextAsset)) as TextAsset);
			return o;
		}

		static GameObject ParseView(string path, string[] lines)
		{
			var root = new GameObject(Path.GetFileName(path), true);
			var fields = new List<string>();
			foreach (var raw in lines)
			{
				var line = raw.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				if (line.Contains('=')) { fields.Add(line); continue; }
				int colon = line.IndexOf(':');
				var node = Node(root, colon < 0 ? line : line.Substring(0, colon).Trim(), true);
				if (colon >= 0)
					foreach (var name in line.Substring(colon + 1).Split(',').Select(s => s.Trim()).Where(s => s.Length > 0))
					{
						var t = FindType(name);
						if (t == null || !typeof(Component).IsAssignableFrom(t)) throw new InvalidDataException("View " + path + ": no component type " + name);
						if (t != typeof(Transform) && node.GetComponent(t) == null) GC.SuppressFinalize(node.AddRaw(t)); //a view's scripts never run, nor their finalizers
					}
			}
			foreach (var line in fields)
			{
				int eq = line.IndexOf('=');
				var left = line.Substring(0, eq).Trim().Split('.');
				var value = line.Substring(eq + 1).Trim();
				if (left.Length < 2) throw new InvalidDataException("View " + path + ": bad field line " + line);
				var node = Node(root, string.Join(".", left.Take(left.Length - 2)), false)
					?? throw new InvalidDataException("View " + path + ": no node in " + line);
				string cn = left[left.Length - 2];
				object comp = cn == "GameObject" ? node : node.comps.FirstOrDefault(c => c.GetType().Name == cn || c.GetType().FullName == cn)
					?? throw new InvalidDataException("View " + path + ": no component in " + line);
				SetMember(comp, left[left.Length - 1], value, root, path);
			}
			return root;
		}

		static GameObject Node(GameObject root, string path, bool create)
		{
			var t = root.transform;
			if (path.Length == 0) return root;
			foreach (var part in path.Split('/'))
			{
				var next = t.Find(part);
				if (next == null)
				{
					if (!create) return null;
					next = new GameObject(part, false).transform;
					next.p = t;
					t.kids.Add(next);
				}
				t = next;
			}
			return t.gameObject;
		}

		static void SetMember(object comp, string member, string value, GameObject root, string path)
		{
			const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			for (var t = comp.GetType(); t != null; t = t.BaseType)
			{
				var f = t.GetField(member, all | BindingFlags.DeclaredOnly);
				if (f != null) { f.SetValue(comp, Convert(f.FieldType, value, root, path)); return; }
				var p = t.GetProperty(member, all | BindingFlags.DeclaredOnly);
				if (p != null && p.CanWrite) { p.SetValue(comp, Convert(p.PropertyType, value, root, path)); return; }
			}
			throw new InvalidDataException("View " + path + ": " + comp.GetType().Name + " has no field " + member);
		}

		static object Convert(Type type, string value, GameObject root, string path)
		{
			if (type == typeof(string)) return value.Replace("\\n", "\n");
			var elem = type.IsArray ? type.GetElementType() : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
			if (elem != null)
			{
				var items = value.Length == 0 ? new string[0] : value.Split(',').Select(s => s.Trim()).ToArray();
				var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elem));
				foreach (var s in items) list.Add(Convert(elem, s, root, path));
				if (!type.IsArray) return list;
				var arr = Array.CreateInstance(elem, list.Count);
				list.CopyTo(arr, 0);
				return arr;
			}
			if (type.IsEnum) return Enum.Parse(type, value, true);
			if (type == typeof(bool)) return bool.Parse(value);
			if (type == typeof(LayerMask)) return (LayerMask)int.Parse(value, CultureInfo.InvariantCulture);
			if (type.IsPrimitive) return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
			if (type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Vector4) || type == typeof(Color))
			{
				var n = value.Trim('(', ')').Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).Concat(new[] { 0f, 0f, 0f, 1f }).ToArray();
				return type == typeof(Vector2) ? new Vector2(n[0], n[1]) : type == typeof(Vector3) ? new Vector3(n[0], n[1], n[2])
					: type == typeof(Vector4) ? (object)new Vector4(n[0], n[1], n[2], n[3]) : new Color(n[0], n[1], n[2], value.Split(',').Length > 3 ? n[3] : 1);
			}
			if (typeof(Object).IsAssignableFrom(type) && type != typeof(Object) && !typeof(GameObject).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type))
				return value.Length == 0 ? null : Placeholder(type, value);
			int colon = value.LastIndexOf(':');
			if (colon >= 0 && !typeof(Object).IsAssignableFrom(type))
			{
				var at = Node(root, value.Substring(0, colon), false) ?? throw new InvalidDataException("View " + path + ": no node " + value);
				string method = value.Substring(colon + 1), arg = null;
				int paren = method.IndexOf('(');
				if (paren >= 0) { arg = method.Substring(paren + 1).TrimEnd(')'); method = method.Substring(0, paren); }
				var target = at.comps.OfType<MonoBehaviour>().FirstOrDefault(m => Messages.Find(m.GetType(), method) != null)
					?? throw new InvalidDataException("View " + path + ": no method " + value);
				object del = Activator.CreateInstance(type, target, method);
				if (arg != null)
				{
					//an NGUI EventDelegate's parameter set in the inspector: `node:Method(argNode)` or `node:Method(argNode.member)`
					object p = ((Array)type.GetProperty("parameters").GetValue(del)).GetValue(0);
					var expected = (Type)p.GetType().GetField("expectedType").GetValue(p);
					int dot = arg.LastIndexOf('.');
					if (dot >= 0) p.GetType().GetField("field").SetValue(p, arg.Substring(dot + 1));
					p.GetType().GetField("obj").SetValue(p, dot >= 0 ? Node(root, arg.Substring(0, dot), false) : Convert(expected, arg, root, path));
				}
				return del;
			}
			var node = Node(root, value, false) ?? (File.Exists(Path.Combine(Root, value + ".txt")) ? (GameObject)Load(value, typeof(GameObject)) : null)
				?? throw new InvalidDataException("View " + path + ": no node " + value);
			if (type == typeof(GameObject) || type == typeof(Object)) return node;
			return node.GetComponent(type) ?? throw new InvalidDataException("View " + path + ": no " + type.Name + " on " + value);
		}

		internal static Type FindType(string name)
		{
			if (types.TryGetValue(name, out var t)) return t;
			t = Search(name);
			if (t == null && !dllsLoaded)
			{
				dllsLoaded = true;
				var loaded = new HashSet<string>(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName().Name));
				foreach (var dll in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
					if (!loaded.Contains(Path.GetFileNameWithoutExtension(dll)))
						try { Assembly.LoadFrom(dll); } catch (Exception) { }
				t = Search(name);
			}
			return types[name] = t;
		}

		static Type Search(string name)
		{
			foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] ts;
				try { ts = a.GetTypes(); } catch (ReflectionTypeLoadException e) { ts = e.Types.Where(x => x != null).ToArray(); }
				var t = ts.FirstOrDefault(x => x.FullName == name || x.Name == name && typeof(Component).IsAssignableFrom(x));
				if (t != null) return t;
			}
			return null;
		}
	}
}
