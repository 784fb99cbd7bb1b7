// Stand-in for the Unity engine: Instantiate's deep copy of a GameObject tree, re-pointing references inside it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Object Clone(Object original, Vector3? pos, Quaternion? rot, Transform parent)
		{
			if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
			var src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null) return original.CloneAsset();
			var map = new Dictionary<Object, Object>();
			var copy = CopyTree(src.transform, map);
			copy.go.name = src.name + "(Clone)";
			foreach (var kv in map)
				if (kv.Key is Component c && !(c is Transform))
				{
					CopyFields(c, kv.Value, map, 0);
					if (c is Behaviour b) ((Behaviour)kv.Value).enabledSelf = b.enabledSelf;
					(kv.Value as Animator)?.Cloned();
				}
			if (parent != null) { copy.p = parent; parent.kids.Add(copy); }
			if (pos.HasValue) { copy.position = pos.Value; copy.rotation = rot.Value; }
			EngineLoop.Refresh(copy.go);
			return original is GameObject ? copy.go : map[original];
		}

		static Transform CopyTree(Transform t, Dictionary<Object, Object> map)
		{
			var g = new GameObject(t.go.name, false) { tag = t.go.tag, layer = t.go.layer };
			if (!t.go.activeSelf) g.SetActive(false);
			var ct = g.transform;
			ct.localPosition = t.localPosition; ct.localRotation = t.localRotation; ct.localScale = t.localScale;
			map[t.go] = g; map[t] = ct;
			foreach (var c in t.go.comps)
				if (!(c is Transform) && !c.destroyed)
				{
					var n = (Component)Activator.CreateInstance(c.GetType(), true);
					n.go = g;
					g.comps.Add(n);
					if (n is MonoBehaviour mb) EngineLoop.Behaviours.Add(mb);
					map[c] = n;
				}
			foreach (var k in t.kids)
			{
				var ck = CopyTree(k, map);
				ck.p = ct;
				ct.kids.Add(ck);
			}
			return ct;
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
		{
			// This stub copies every instance field of the component's own classes, private ones
			// included, as long as it is not readonly or [NonSerialized]. Unity's Instantiate
			// copies only serialized fields, that is public ones and those marked
			// [SerializeField], so a private field without that attribute keeps its value here but
			// is reset to its default in Unity.
			for (var t = src.GetType(); t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (var f in t.GetFields(Fields))
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && Copy(f.GetValue(src), map, depth, out var v)) f.SetValue(dst, v);
		}

		static bool Copy(object value, Dictionary<Object, Object> map, int depth, out object result)
		{
			result = value;
			if (value == null || value is string || value.GetType().IsValueType) return true;
			if (value is Object o) { if (map.TryGetValue(o, out var m)) result = m; return true; }
			if (value is Delegate || depth > 7) return false;
			var type = value.GetType();
			if (value is Array a)
			{
				var na = Array.CreateInstance(type.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), map, depth + 1, out var e) ? e : a.GetValue(i), i);
				result = na;
				return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(type);
				foreach (var x in (IList)value) nl.Add(Copy(x, map, depth + 1, out var e) ? e : x);
				result = nl;
				return true;
			}
			if (!type.IsDefined(typeof(SerializableAttribute), false) || type.Namespace != null && type.Namespace.StartsWith("System")) return false;
			result = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
				? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
			CopyFields(value, result, map, depth + 1);
			return true;
		}
	}
}
