// Stand-in for DOTween's tweens and their update: a hidden object's Update advances every live tween by the frame's time.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
	public abstract class Tween
	{
		public object id;
		public object target;
		internal float duration, delayLeft, position;
		internal int loops = 1, completedLoops;
		internal LoopType loopType = LoopType.Restart;
		internal Ease easeType = Ease.OutQuad;
		internal bool autoKill = true, isSpeedBased, isPlaying = true, isComplete, active = true, started, ignoreTimeScale;
		internal TweenCallback onComplete, onUpdate;

		internal virtual void Startup() { }
		internal virtual float Distance() { return duration; }
		internal virtual void Apply(float eased) { }
	}

	public abstract class Tweener : Tween
	{
		public abstract Tweener ChangeStartValue(object newStartValue, float newDuration = -1);
	}

	// A tween of one value of type T, read and written through a getter and a setter.
	sealed class TweenerCore<T> : Tweener
	{
		readonly Func<T> getter;
		readonly Action<T> setter;
		readonly Func<T, T, float, T> lerp;
		readonly Func<T, T, float> distance;
		internal Func<T, T, T> adjustEnd;
		T start, end;
		bool startSet;

		internal TweenerCore(Func<T> getter, Action<T> setter, T end, float duration, Func<T, T, float, T> lerp, Func<T, T, float> distance)
		{
			this.getter = getter;
			this.setter = setter;
			this.end = end;
			this.duration = duration;
			this.lerp = lerp;
			this.distance = distance;
		}

		internal override void Startup()
		{
			if (!startSet) start = getter();
			if (adjustEnd != null) end = adjustEnd(start, end);
		}

		internal override float Distance() { return distance == null ? duration : distance(start, end); }
		internal override void Apply(float eased) { setter(lerp(start, end, eased)); }

		/// <summary>
		/// Sets the start and, while the tween is live, writes it to the target, but keeps the
		/// position and finished loops as they are. DOTween's ChangeStartValue also rewinds the
		/// tween, without pausing it.
		/// </summary>
		public override Tweener ChangeStartValue(object newStartValue, float newDuration = -1)
		{
			start = (T)newStartValue;
			startSet = true;
			if (newDuration > 0) duration = newDuration;
			if (active) setter(start);
			return this;
		}
	}

	static class TweenManager
	{
		static readonly List<Tween> tweens = new List<Tween>();
		static DOTweenComponent driver;

		internal static List<Tween> Live { get { return tweens.FindAll(t => t.active); } }

		internal static T Add<T>(T t) where T : Tween
		{
			if (driver == null)
			{
				GameObject go = new GameObject("[DOTween]");
				Object.DontDestroyOnLoad(go);
				driver = go.AddComponent<DOTweenComponent>();
			}
			tweens.Add(t);
			return t;
		}

		// The driver is gone (the engine was reset): no tween outlives it.
		internal static void Clear()
		{
			foreach (Tween t in tweens) t.active = false;
			tweens.Clear();
		}

		internal static void Update(float delta, float unscaledDelta)
		{
			foreach (Tween t in tweens.ToArray())
				if (t.active) Step(t, t.ignoreTimeScale ? unscaledDelta : delta);
			tweens.RemoveAll(t => !t.active);
		}

		static void Step(Tween t, float dt)
		{
			if (t.target is Object o && o == null)
			{
				t.active = false;
				return;
			}
			if (!t.isPlaying) return;
			if (t.delayLeft > 0f)
			{
				t.delayLeft -= dt;
				if (t.delayLeft > 0f) return;
				dt = -t.delayLeft;
				t.delayLeft = 0f;
			}
			Start(t);
			t.position += dt;
			if (t.position >= t.duration)
			{
				int passed = t.duration > 0f ? (int)(t.position / t.duration) : 1;
				if (t.loops != -1 && t.completedLoops + passed >= t.loops)
				{
					Complete(t);
					return;
				}
				t.completedLoops += passed;
				t.position = t.duration > 0f ? t.position - passed * t.duration : 0f;
			}
			float p = t.duration > 0f ? t.position / t.duration : 1f;
			if (t.loopType == LoopType.Yoyo && t.completedLoops % 2 == 1) p = 1f - p;
			t.Apply(EaseManager.Evaluate(t.easeType, p));
			Call(t.onUpdate);
		}

		static void Start(Tween t)
		{
			if (t.started) return;
			t.started = true;
			t.Startup();
			if (t.isSpeedBased) t.duration = t.duration > 0f ? t.Distance() / t.duration : 0f;
		}

		// Sends the tween to its end (not for infinite loops) and calls its callbacks; kills it if it auto-kills.
		internal static void Complete(Tween t)
		{
			if (t.isComplete || t.loops == -1) return;
			Start(t);
			t.isComplete = true;
			t.isPlaying = false;
			t.completedLoops = t.loops;
			t.position = t.duration;
			t.Apply(t.loopType == LoopType.Yoyo && t.loops % 2 == 0 ? 0f : 1f);
			Call(t.onUpdate);
			Call(t.onComplete);
			if (t.autoKill) t.active = false;
		}

		static void Call(TweenCallback callback)
		{
			if (callback == null) return;
			try { callback(); }
			catch (Exception e) { Debug.LogWarning("An error inside a tween callback was taken care of > " + e); }
		}
	}

	public class DOTweenComponent : MonoBehaviour
	{
		protected void Update() { TweenManager.Update(Time.deltaTime, Time.unscaledDeltaTime); }
		protected void OnDestroy() { TweenManager.Clear(); }
	}

	static class EaseManager
	{
		const float Overshoot = 1.70158f;

		internal static float Evaluate(Ease ease, float t)
		{
			switch (ease)
			{
				case Ease.Linear: return t;
				case Ease.InSine: return 1f - Mathf.Cos(t * Mathf.PI * 0.5f);
				case Ease.InQuint: return Mathf.Pow(t, 5f);
				case Ease.InOutQuart: return t < 0.5f ? 0.5f * Mathf.Pow(2f * t, 4f) : 1f - 0.5f * Mathf.Pow(2f - 2f * t, 4f);
				case Ease.OutExpo: return t == 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
				case Ease.InBack: return t * t * ((Overshoot + 1f) * t - Overshoot);
				case Ease.OutBack: t -= 1f; return t * t * ((Overshoot + 1f) * t + Overshoot) + 1f;
				case Ease.InOutBack:
					const float s = Overshoot * 1.525f;
					t *= 2f;
					if (t < 1f) return 0.5f * (t * t * ((s + 1f) * t - s));
					t -= 2f;
					return 0.5f * (t * t * ((s + 1f) * t + s) + 2f);
				default: return 1f - (1f - t) * (1f - t);
			}
		}
	}
}
