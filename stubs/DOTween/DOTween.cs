// Stand-in for DOTween's public API: DOTween, DOVirtual, TweenParams, the settings, control and shortcut extensions.
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
	public delegate void TweenCallback();
	public delegate void TweenCallback<in T>(T value);

	public enum LoopType { Restart, Yoyo }

	public enum Ease
	{
		Unset, Linear, InSine, OutQuad, InOutQuart, InQuint, OutExpo, InBack, OutBack, InOutBack
	}

	public static class DOTween
	{
		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return TweenManager.Add(new TweenerCore<float>(() => getter(), x => setter(x), endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => Mathf.Abs(b - a)));
		}

		// Kills the tweens with this id or target; with complete, sends them to their end first.
		public static int Kill(object targetOrId, bool complete = false)
		{
			List<Tween> list = Find(targetOrId);
			foreach (Tween t in list) t.Kill(complete);
			return list.Count;
		}

		public static int Pause(object targetOrId)
		{
			List<Tween> list = Find(targetOrId);
			foreach (Tween t in list) t.Pause();
			return list.Count;
		}

		public static List<Tween> TweensById(object id, bool playingOnly = false)
		{
			List<Tween> live = TweenManager.Live;
			// When tweens are live but none match, this stub returns an empty list, unlike
			// DOTween, which returns null when no active tween has the id.
			if (live.Count == 0) return null;
			return live.FindAll(t => Equals(t.id, id) && (!playingOnly || t.isPlaying));
		}

		static List<Tween> Find(object targetOrId)
		{
			return TweenManager.Live.FindAll(t => Equals(t.id, targetOrId) || ReferenceEquals(t.target, targetOrId));
		}
	}

	public static class DOVirtual
	{
		public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
		{
			float val = from;
			Tweener t = DOTween.To(() => val, x => val = x, to, duration);
			t.onUpdate = () => onVirtualUpdate(val);
			return t;
		}

		public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
		{
			Tweener t = TweenManager.Add(new TweenerCore<float>(() => 0f, x => { }, 0f, delay, (a, b, p) => 0f, null));
			t.easeType = Ease.Linear;
			t.onComplete = callback;
			t.ignoreTimeScale = ignoreTimeScale;
			return t;
		}
	}

	public class TweenParams
	{
		internal object id;
		internal Ease easeType = Ease.Unset;
		internal bool autoKill = true;

		public TweenParams SetId(object id) { this.id = id; return this; }
		public TweenParams SetEase(Ease ease) { easeType = ease; return this; }
		public TweenParams SetAutoKill(bool autoKillOnCompletion = true) { autoKill = autoKillOnCompletion; return this; }
	}

	// Settings; those that shape the start (delay, loops, speed, SetAs) do nothing once the tween has started.
	public static class TweenSettingsExtensions
	{
		static bool Open(Tween t) { return t != null && t.active; }

		public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween { if (Open(t)) t.autoKill = autoKillOnCompletion; return t; }
		public static T SetId<T>(this T t, object id) where T : Tween { if (Open(t)) t.id = id; return t; }
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { if (Open(t)) t.easeType = ease; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (Open(t)) t.onComplete = action; return t; }
		public static T SetDelay<T>(this T t, float delay) where T : Tween { if (Open(t) && !t.started) t.delayLeft = delay; return t; }
		public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween { if (Open(t) && !t.started) t.isSpeedBased = isSpeedBased; return t; }

		public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
		{
			if (!Open(t) || t.started) return t;
			t.loops = loops < -1 ? -1 : loops == 0 ? 1 : loops;
			t.loopType = loopType;
			return t;
		}

		// Takes all the settings of the params, those it does not set at their defaults (no delay, one loop, no callbacks).
		public static T SetAs<T>(this T t, TweenParams tweenParams) where T : Tween
		{
			if (!Open(t) || t.started) return t;
			t.id = tweenParams.id;
			t.onComplete = null;
			t.onUpdate = null;
			t.isSpeedBased = false;
			t.autoKill = tweenParams.autoKill;
			t.loops = 1;
			t.loopType = LoopType.Restart;
			t.delayLeft = 0f;
			t.easeType = tweenParams.easeType == Ease.Unset ? Ease.OutQuad : tweenParams.easeType;
			return t;
		}
	}

	public static class TweenExtensions
	{
		public static void Kill(this Tween t, bool complete = false)
		{
			if (t == null || !t.active) return;
			if (complete) TweenManager.Complete(t);
			t.active = false;
		}

		public static T Pause<T>(this T t) where T : Tween { if (t != null && t.active) t.isPlaying = false; return t; }
		public static T Play<T>(this T t) where T : Tween { if (t != null && t.active && !t.isComplete) t.isPlaying = true; return t; }
		public static bool IsPlaying(this Tween t) { return t != null && t.active && t.isPlaying; }
	}

	public static class ShortcutExtensions
	{
		static Tweener Vector(object target, DOGetter<Vector3> get, DOSetter<Vector3> set, Vector3 end, float duration, bool snapping)
		{
			DOSetter<Vector3> put = snapping ? v => set(new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z))) : set;
			return TweenManager.Add(new TweenerCore<Vector3>(() => get(), v => put(v), end, duration, (a, b, p) => a + (b - a) * p, Vector3.Distance) { target = target });
		}

		// Tweens one axis of a vector, leaving the others as they are at each step.
		static Tweener Axis(object target, DOGetter<Vector3> get, DOSetter<Vector3> set, int axis, float end, float duration, bool snapping)
		{
			return TweenManager.Add(new TweenerCore<float>(() => get()[axis], x => { Vector3 v = get(); v[axis] = snapping ? Mathf.Round(x) : x; set(v); },
				end, duration, (a, b, p) => a + (b - a) * p, (a, b) => Mathf.Abs(b - a)) { target = target });
		}

		// Turns the shortest way from the start rotation to the end angles.
		static Tweener Rotation(Transform target, Vector3 endEuler, float duration)
		{
			TweenerCore<Vector3> t = new TweenerCore<Vector3>(() => target.eulerAngles, v => target.rotation = Quaternion.Euler(v), endEuler, duration, (a, b, p) => a + (b - a) * p, Vector3.Distance) { target = target };
			t.adjustEnd = (s, e) => s + new Vector3(Mathf.DeltaAngle(s.x, e.x), Mathf.DeltaAngle(s.y, e.y), Mathf.DeltaAngle(s.z, e.z));
			return TweenManager.Add(t);
		}

		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return Vector(target, () => target.position, v => target.position = v, endValue, duration, snapping);
		}

		public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return Axis(target, () => target.position, v => target.position = v, 1, endValue, duration, snapping);
		}

		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return Axis(target, () => target.localPosition, v => target.localPosition = v, 0, endValue, duration, snapping);
		}

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return Axis(target, () => target.localPosition, v => target.localPosition = v, 1, endValue, duration, snapping);
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return Vector(target, () => target.localScale, v => target.localScale = v, endValue, duration, false);
		}

		public static Tweener DORotate(this Transform target, Vector3 endValue, float duration) { return Rotation(target, endValue, duration); }

		public static Tweener DOLookAt(this Transform target, Vector3 towards, float duration)
		{
			Vector3 dir = towards - target.position;
			return Rotation(target, dir == Vector3.zero ? target.eulerAngles : Quaternion.LookRotation(dir).eulerAngles, duration);
		}

		public static Tweener DOColor(this Material target, Color endValue, float duration)
		{
			return TweenManager.Add(new TweenerCore<Color>(() => target.color, c => target.color = c, endValue, duration, (a, b, p) => a + (b - a) * p, null) { target = target });
		}

		public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target, complete); }
		public static int DOPause(this Component target) { return DOTween.Pause(target); }
	}
}
