// Stand-in for the Unity engine: Transform, the place of a GameObject in the tree, with real maths.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform p;
		internal readonly List<Transform> kids = new List<Transform>();
		Vector3 lp, ls = Vector3.one;
		Quaternion lr = Quaternion.identity;

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }
		public Vector3 position { get { return p == null ? lp : p.TransformPoint(lp); } set { lp = p == null ? value : p.InverseTransformPoint(value); } }
		public Quaternion rotation { get { return p == null ? lr : p.rotation * lr; } set { lr = p == null ? value : Quaternion.Inverse(p.rotation) * value; } }
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		/// <summary>
		/// Multiplies scales axis by axis and ignores rotations between levels; Unity derives
		/// lossyScale from the whole world matrix, so the two differ for a rotated child of a
		/// non-uniformly scaled parent.
		/// </summary>
		public Vector3 lossyScale { get { return p == null ? ls : Vector3.Scale(p.lossyScale, ls); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Transform parent { get { return p; } set { SetParent(value, true); } }
		public Transform root { get { var t = this; while (t.p != null) t = t.p; return t; } }
		public int childCount { get { return kids.Count; } }
		public Transform GetChild(int index) { return kids[index]; }
		public IEnumerator GetEnumerator() { return kids.ToArray().GetEnumerator(); }
		public void SetParent(Transform np, bool worldPositionStays)
		{
			if (np == p) return;
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			p?.kids.Remove(this);
			p = np;
			np?.kids.Add(this);
			if (worldPositionStays)
			{
				position = wp;
				rotation = wr;
				Vector3 ps = np == null ? Vector3.one : np.lossyScale;
				ls = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
			}
			EngineLoop.Refresh(go);
		}
		static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

		public Transform Find(string name)
		{
			var t = this;
			foreach (var part in name.Split('/'))
			{
				t = t.kids.Find(k => k.go.name == part);
				if (t == null) return null;
			}
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }
		internal List<Transform> Subtree(bool includeInactive = true)
		{
			var list = new List<Transform>();
			Collect(list, includeInactive);
			return list;
		}
		void Collect(List<Transform> list, bool inactive)
		{
			if (!inactive && !go.ActiveChain) return;
			list.Add(this);
			foreach (var k in kids) k.Collect(list, inactive);
		}

		public Vector3 TransformPoint(Vector3 v) { var x = lp + lr * Vector3.Scale(ls, v); return p == null ? x : p.TransformPoint(x); }
		public Vector3 InverseTransformPoint(Vector3 w)
		{
			var x = Quaternion.Inverse(lr) * ((p == null ? w : p.InverseTransformPoint(w)) - lp);
			return new Vector3(Div(x.x, ls.x), Div(x.y, ls.y), Div(x.z, ls.z));
		}

		public void Rotate(Vector3 euler) { lr = lr * Quaternion.Euler(euler); }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
		public void Rotate(Vector3 axis, float angle) { lr = lr * Quaternion.AngleAxis(angle, axis); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			var d = worldPosition - position;
			if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, worldUp);
		}
	}
}
