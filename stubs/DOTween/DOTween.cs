// Stand-in for the DOTween plug-in: tweens advanced by the engine's frames, with their settings and the static controls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);
	public delegate void TweenCallback();
	public enum Ease { Linear, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic }
	public enum LoopType { Restart, Yoyo }
	public enum UpdateType { Normal, Fixed }

	public abstract class Tween
	{
		internal object id, target;
		internal float delay, duration, position;
		internal int loops = 1, completedLoops, frame;
		internal LoopType loopType;
		internal Ease ease = Ease.OutQuad;
		internal AnimationCurve curve;
		internal UpdateType updateType;
		internal bool independent, started, paused, killed;
		internal TweenCallback onUpdate, onComplete;
		internal Action startup;
		internal Action<float> apply;

		float Eased(float t)
		{
			// The curve is read directly at t from 0 to 1, whereas DOTween scales t to the time of
			// the curve's last key.
			if (curve != null) return curve.Evaluate(t);
			int p = ease >= Ease.InCubic ? 3 : 2;
			switch (ease)
			{
				case Ease.Linear: return t;
				case Ease.InQuad: case Ease.InCubic: return (float)Math.Pow(t, p);
				case Ease.OutQuad: case Ease.OutCubic: return 1f - (float)Math.Pow(1f - t, p);
				default: return t < 0.5f ? (float)Math.Pow(2f * t, p) / 2f : 1f - (float)Math.Pow(2f - 2f * t, p) / 2f;
			}
		}

		// Value at `t` (0..1) of the loop in progress; Yoyo runs odd loops backwards.
		void Apply(float t) { apply(Eased(loopType == LoopType.Yoyo && completedLoops % 2 == 1 ? 1f - t : t)); }

		internal void Advance(float dt)
		{
			if (delay > 0f) { delay -= dt; if (delay > 0f) return; dt = -delay; delay = 0f; }
			if (!started) { started = true; startup(); }
			position += dt;
			while (position >= duration)
			{
				if (loops != -1 && completedLoops + 1 >= loops) { Finish(); return; }
				completedLoops++;
				position -= duration;
				if (duration <= 0f) break;
			}
			Apply(duration > 0f ? position / duration : 1f);
			if (onUpdate != null) onUpdate();
		}

		// Sets the end value of the last loop, then OnUpdate and OnComplete.
		internal void Finish()
		{
			if (!started) { started = true; startup(); }
			if (loops != -1) completedLoops = loops - 1;
			killed = true;
			Apply(1f);
			if (onUpdate != null) onUpdate();
			if (onComplete != null) onComplete();
		}
	}

	public abstract class Tweener : Tween { }
	sealed class StandInTweener : Tweener { }

	/// <summary>
	/// Only the update-independence flag is kept here; DOTween's TweenParams also carries ease,
	/// loops, delay, callbacks and the other settings.
	/// </summary>
	public class TweenParams
	{
		internal bool independent;
		public TweenParams SetUpdate(bool isIndependentUpdate) { independent = isIndependentUpdate; return this; }
	}

	public static class DOTween
	{
		static readonly List<Tween> tweens = new List<Tween>();

		static DOTween()
		{
			Engine.FrameUpdate += () => Update(UpdateType.Normal, Time.deltaTime, Time.unscaledDeltaTime);
			Engine.FixedStep += () => Update(UpdateType.Fixed, Time.fixedDeltaTime, Time.fixedDeltaTime);
			Engine.SceneReset += tweens.Clear;
		}

		static void Update(UpdateType type, float dt, float unscaledDt)
		{
			foreach (Tween t in tweens.ToArray())
			{
				// A tween made during this frame's scripts starts with the next frame, so it runs its full duration.
				if (t.killed || t.paused || t.updateType != type || type == UpdateType.Normal && t.frame == Time.frameCount) continue;
				try { t.Advance(t.independent ? unscaledDt : dt); }
				catch (Exception e) { t.killed = true; Debug.Log("DOTween: a tween was killed after an error: " + e.Message); }
			}
			tweens.RemoveAll(t => t.killed);
		}

		static Tweener Add(Action startup, Action<float> apply, float duration)
		{
			var t = new StandInTweener { duration = duration, startup = startup, apply = apply, frame = Time.frameCount };
			tweens.Add(t);
			return t;
		}

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			float a = 0f;
			return Add(() => a = getter(), p => setter(a + (endValue - a) * p), duration);
		}

		public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
		{
			Vector3 a = Vector3.zero;
			return Add(() => a = getter(), p => setter(a + (endValue - a) * p), duration);
		}

		public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
		{
			Color a = Color.white;
			return Add(() => a = getter(), p => setter(new Color(a.r + (endValue.r - a.r) * p, a.g + (endValue.g - a.g) * p,
				a.b + (endValue.b - a.b) * p, a.a + (endValue.a - a.a) * p)), duration);
		}

		// Euler angles, the shortest way round, as DOTween's default rotate mode does.
		public static Tweener To(DOGetter<Quaternion> getter, DOSetter<Quaternion> setter, Vector3 endValue, float duration)
		{
			Vector3 a = Vector3.zero, change = Vector3.zero;
			return Add(() =>
			{
				a = getter().eulerAngles;
				change = new Vector3(Shortest(endValue.x - a.x), Shortest(endValue.y - a.y), Shortest(endValue.z - a.z));
			}, p => setter(Quaternion.Euler(a + change * p)), duration);
		}

		static float Shortest(float d) { d %= 360f; return d > 180f ? d - 360f : d < -180f ? d + 360f : d; }

		// Only the alpha moves; the other channels are read anew at each update.
		public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
		{
			float a = 0f;
			return Add(() => a = getter().a, p => { Color c = getter(); c.a = a + (endValue - a) * p; setter(c); }, duration);
		}

		static int Each(object targetOrId, Action<Tween> action)
		{
			int n = 0;
			foreach (Tween t in tweens.ToArray())
				if (!t.killed && (targetOrId == null || Equals(targetOrId, t.id) || Equals(targetOrId, t.target))) { action(t); n++; }
			return n;
		}

		public static int Pause(object targetOrId) { return targetOrId == null ? 0 : Each(targetOrId, t => t.paused = true); }
		public static int Play(object targetOrId) { return targetOrId == null ? 0 : Each(targetOrId, t => t.paused = false); }
		public static int Kill(object targetOrId, bool complete = false) { return targetOrId == null ? 0 : Each(targetOrId, t => Kill(t, complete)); }
		public static int KillAll(bool complete = false) { return Each(null, t => Kill(t, complete)); }
		static void Kill(Tween t, bool complete) { if (complete) t.Finish(); t.killed = true; }
	}

	public static class TweenSettingsExtensions
	{
		public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
		public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; t.curve = null; return t; }
		public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween { t.curve = animCurve; return t; }
		public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
		{
			t.loops = loops < -1 ? -1 : loops == 0 ? 1 : loops;
			t.loopType = loopType;
			return t;
		}
		public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.independent = isIndependentUpdate; return t; }
		public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate = false) where T : Tween
		{
			t.updateType = updateType;
			t.independent = isIndependentUpdate;
			return t;
		}
		/// <summary>
		/// Copies only the independence flag, unlike DOTween, which applies every setting held by
		/// the TweenParams.
		/// </summary>
		public static T SetAs<T>(this T t, TweenParams tweenParams) where T : Tween { t.independent = tweenParams.independent; return t; }
		public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
	}
}
