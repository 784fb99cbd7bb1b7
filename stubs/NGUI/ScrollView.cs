// Stand-in for NGUI's UIPanel, UIScrollView, UICenterOnChild, UIDragScrollView and SpringPosition: clip regions and scrolling by the numbers.
using UnityEngine;

public class UIPanel : UIRect
{
	float mAlpha = 1f;
	public Vector4 baseClipRegion = new Vector4(0f, 0f, 300f, 200f);
	public Vector2 clipOffset;
	public Vector2 clipSoftness = new Vector2(4f, 4f);

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
	public Vector4 finalClipRegion { get { return new Vector4(baseClipRegion.x + clipOffset.x, baseClipRegion.y + clipOffset.y, baseClipRegion.z, baseClipRegion.w); } }

	/// <summary>
	/// Both do nothing in this stub, while in NGUI they make the panel update its widgets and draw
	/// calls.
	/// </summary>
	public void Refresh() { }
	public void Invalidate(bool includeChildren) { }
}

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical }

	public Movement movement = Movement.Horizontal;
	public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;

	public UIPanel panel { get { return GetComponent<UIPanel>(); } }
	public bool canMoveHorizontally { get { return movement != Movement.Vertical; } }
	public bool canMoveVertically { get { return movement != Movement.Horizontal; } }

	// The bounds of the active widgets under the scroll view, in its own space.
	public Bounds bounds
	{
		get
		{
			bool any = false;
			Bounds b = new Bounds(Vector3.zero, Vector3.zero);
			foreach (UIWidget w in GetComponentsInChildren<UIWidget>())
			{
				if (!w.enabled) continue;
				Rect r = w.localRect;
				foreach (Vector3 corner in new[] { new Vector3(r.xMin, r.yMin), new Vector3(r.xMax, r.yMax) })
				{
					Vector3 p = transform.InverseTransformPoint(w.transform.TransformPoint(corner));
					if (any) b.Encapsulate(p);
					else b = new Bounds(p, Vector3.zero);
					any = true;
				}
			}
			return b;
		}
	}

	public void ResetPosition()
	{
		if (!NGUITools.GetActive(this)) return;
		SetDragAmount((int)contentPivot % 3 * 0.5f, (int)contentPivot / 3 * 0.5f, false);
	}

	// Scrolls so that the content shows at x, y (0..1) of the way through the part that overflows the clip region.
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		UIPanel p = panel;
		Bounds b = bounds;
		if (b.min.x == b.max.x || b.min.y == b.max.y) return;
		Vector4 clip = p.finalClipRegion;
		float hx = clip.z * 0.5f, hy = clip.w * 0.5f;
		float left = b.min.x + hx - p.clipSoftness.x, right = b.max.x - hx + p.clipSoftness.x;
		float bottom = b.min.y + hy - p.clipSoftness.y, top = b.max.y - hy + p.clipSoftness.y;
		float ox = Mathf.Lerp(left, right, x), oy = Mathf.Lerp(top, bottom, y);
		if (!updateScrollbars)
		{
			Vector3 pos = transform.localPosition;
			if (canMoveHorizontally) pos.x += clip.x - ox;
			if (canMoveVertically) pos.y += clip.y - oy;
			transform.localPosition = pos;
		}
		if (canMoveHorizontally) clip.x = ox;
		if (canMoveVertically) clip.y = oy;
		p.clipOffset = new Vector2(clip.x - p.baseClipRegion.x, clip.y - p.baseClipRegion.y);
	}

	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		panel.clipOffset -= new Vector2(relative.x, relative.y);
	}

	public bool RestrictWithinBounds(bool instant) { return RestrictWithinBounds(instant, true, true); }

	/// <summary>
	/// instant is ignored here, so the content always jumps back into range at once. NGUI's
	/// UIScrollView springs it back over time when instant is false and its drag effect is
	/// MomentumAndSpring.
	/// </summary>
	public bool RestrictWithinBounds(bool instant, bool horizontal, bool vertical)
	{
		Bounds b = bounds;
		UIPanel p = panel;
		Vector4 cr = p.finalClipRegion;
		Vector2 minArea = new Vector2(cr.x - cr.z * 0.5f + p.clipSoftness.x, cr.y - cr.w * 0.5f + p.clipSoftness.y);
		Vector2 maxArea = new Vector2(cr.x + cr.z * 0.5f - p.clipSoftness.x, cr.y + cr.w * 0.5f - p.clipSoftness.y);
		Vector3 offset = Vector3.zero;
		for (int i = 0; i < 2; ++i)
		{
			float min = b.min[i], max = b.max[i], lo = minArea[i], hi = maxArea[i];
			float over = max - min - (hi - lo);
			if (over > 0f) { lo -= over; hi += over; }
			float o = 0f;
			if (min < lo) o += lo - min;
			if (max > hi) o -= max - hi;
			offset[i] = o;
		}
		if (!horizontal || !canMoveHorizontally) offset.x = 0f;
		if (!vertical || !canMoveVertically) offset.y = 0f;
		if (offset.sqrMagnitude <= 0.1f) return false;
		MoveRelative(offset);
		return true;
	}
}

// Scrolls its scroll view so that a child of this object sits at the centre of the clip region.
public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public OnCenterCallback onCenter;
	GameObject mCenteredObject;

	protected void Start() { Recenter(); }

	public void Recenter()
	{
		UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (sv == null || transform.childCount == 0) return;
		Vector4 cr = sv.panel.finalClipRegion;
		Vector3 centre = new Vector3(cr.x, cr.y, 0f);
		Transform closest = null;
		float best = float.MaxValue;
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeInHierarchy) continue;
			float d = (sv.transform.InverseTransformPoint(t.position) - centre).sqrMagnitude;
			if (d < best) { best = d; closest = t; }
		}
		if (closest != null) CenterOn(closest);
	}

	public void CenterOn(Transform target)
	{
		UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (target != null && sv != null)
		{
			Vector4 cr = sv.panel.finalClipRegion;
			Vector3 offset = sv.transform.InverseTransformPoint(target.position) - new Vector3(cr.x, cr.y, 0f);
			if (!sv.canMoveHorizontally) offset.x = 0f;
			if (!sv.canMoveVertically) offset.y = 0f;
			offset.z = 0f;
			// The content jumps to the child at once here, while NGUI's UICenterOnChild springs
			// the panel there over several frames.
			sv.MoveRelative(-offset);
			mCenteredObject = target.gameObject;
		}
		else mCenteredObject = null;
		if (onCenter != null) onCenter(mCenteredObject);
	}
}

/// <summary>
/// Empty in this stub, so nothing scrolls when this object is dragged. NGUI's UIDragScrollView
/// passes drags, presses and scroll-wheel input on its object to a scroll view.
/// </summary>
public class UIDragScrollView : MonoBehaviour
{
}

// Moves its object's local position towards a target with a spring, frame by frame.
public class SpringPosition : MonoBehaviour
{
	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public bool ignoreTimeScale;
	float mThreshold;

	protected void Update()
	{
		float delta = ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
		if (mThreshold == 0f) mThreshold = (target - transform.localPosition).sqrMagnitude * 0.00001f;
		int ms = Mathf.RoundToInt(Mathf.Min(delta, 1f) * 1000f);
		float factor = 1f - Mathf.Pow(1f - Mathf.Min(0.001f * strength, 1f), ms);
		Vector3 after = Vector3.Lerp(transform.localPosition, target, factor);
		if (mThreshold >= (target - after).sqrMagnitude)
		{
			after = target;
			enabled = false;
		}
		transform.localPosition = after;
	}

	public static SpringPosition Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPosition sp = go.GetComponent<SpringPosition>();
		if (sp == null) sp = go.AddComponent<SpringPosition>();
		sp.target = pos;
		sp.strength = strength;
		if (!sp.enabled)
		{
			sp.mThreshold = 0f;
			sp.enabled = true;
		}
		return sp;
	}
}
