// Stand-in for the DOTween tween library (DG.Tweening): tweens and sequences that interpolate over
// the engine stand-in's frames, with the shortcuts, settings and eases the game calls.
// Not the library's code.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public delegate void TweenCallback();
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T value);
	/// <summary>
	/// Only these ten eases exist here; DOTween's Ease also has others such as InQuad, InOutSine
	/// and InOutBack, which this stub cannot take.
	/// </summary>
	public enum Ease { Linear, InSine, OutSine, OutQuad, InCirc, InBack, OutBack, InElastic, OutElastic, OutBounce }
	/// <summary>
	/// DOTween's LoopType also has Incremental, which is missing here.
	/// </summary>
	public enum LoopType { Restart, Yoyo }

	public abstract class Tween
	{
		internal object target;
		internal float duration, delay, elapsed;
		internal int loops = 1, completedLoops;
		internal LoopType loopType;
		internal Ease ease = Ease.OutQuad;
		internal bool unscaled, relative, isFrom, started, complete, active = true;
		internal TweenCallback onComplete;

		internal virtual void Startup() { }
		internal abstract void Apply(float t);
		internal virtual void Restart() { }

		public virtual void Kill()
		{
			active = false;
			DOTween.running.Remove(this);
		}
		public bool IsPlaying() => active && !complete;
		public CustomYieldInstruction WaitForCompletion() => new Completion(this);

		sealed class Completion : CustomYieldInstruction
		{
			readonly Tween tween;
			public Completion(Tween tween) { this.tween = tween; }
			public override bool keepWaiting => tween.active && !tween.complete;
		}

		float Total => loops < 0 ? float.MaxValue : delay + duration * Math.Max(loops, 1);

		/// <summary>Advances by dt seconds of its own clock.</summary>
		internal void Advance(float dt)
		{
			if (!active || complete) return;
			if (target is UnityEngine.Object o && !o) { Kill(); return; }
			Goto(elapsed + dt);
		}

		/// <summary>Puts the tween at a time from its start (delay included).</summary>
		internal void Goto(float position)
		{
			if (complete) return;
			elapsed = Math.Min(position, Total);
			if (elapsed < delay) return;
			if (!started) { started = true; Startup(); }
			float p = elapsed - delay;
			int loop = duration > 0 ? (int)(p / duration) : 0;
			while (completedLoops < loop && (loops < 0 || completedLoops < loops - 1))
			{
				Render(duration, completedLoops++);
				Restart();
			}
			if (loops > 0 && elapsed >= Total)
			{
				Render(duration, Math.Max(loops, 1) - 1);
				complete = true;
				if (!inSequence) DOTween.running.Remove(this);
				onComplete?.Invoke();
				return;
			}
			Render(p - completedLoops * duration, completedLoops);
		}
		internal bool inSequence;

		void Render(float inLoop, int loop)
		{
			float t = duration > 0 ? Mathf.Clamp01(inLoop / duration) : 1;
			if (loopType == LoopType.Yoyo && loop % 2 == 1) t = 1 - t;
			Apply(Eases.Evaluate(ease, t));
		}
	}

	public class Tweener : Tween
	{
		internal Action startup;
		internal Action<float> apply;
		internal override void Startup() => startup?.Invoke();
		internal override void Apply(float t) => apply(t);
	}

	public sealed class Sequence : Tween
	{
		readonly List<(float at, Tween tween, TweenCallback callback)> items = new List<(float, Tween, TweenCallback)>();
		readonly HashSet<int> fired = new HashSet<int>();
		internal Sequence() { ease = Ease.Linear; }

		public Sequence Append(Tween t)
		{
			DOTween.running.Remove(t);
			t.inSequence = true;
			items.Add((duration, t, null));
			duration += t.delay + t.duration * Math.Max(t.loops, 1);
			return this;
		}
		public Sequence AppendInterval(float interval) { duration += interval; return this; }
		public Sequence AppendCallback(TweenCallback callback) { items.Add((duration, null, callback)); return this; }

		internal override void Apply(float t)
		{
			float p = t * duration;
			for (int i = 0; i < items.Count; i++)
			{
				var (at, tween, callback) = items[i];
				if (p < at) continue;
				if (tween != null) { if (!(tween.target is UnityEngine.Object o) || o) tween.Goto(p - at); }
				else if (fired.Add(i)) callback();
			}
		}
		internal override void Restart()
		{
			fired.Clear();
			foreach (var item in items)
				if (item.tween != null) { item.tween.complete = false; item.tween.completedLoops = 0; item.tween.Goto(0); }
		}
		public override void Kill()
		{
			base.Kill();
			foreach (var item in items) item.tween?.Kill();
		}
	}

	public static class DOTween
	{
		internal static readonly List<Tween> running = new List<Tween>();
		static DOTween()
		{
			Engine.LateTick += () =>
			{
				foreach (Tween t in running.ToArray())
				{
					// Safe mode: a tween whose callback or setter throws is killed with a warning.
					try { t.Advance(t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime); }
					catch (Exception e) { t.Kill(); Debug.LogWarning("DOTween safe mode killed a tween: " + e.Message); }
				}
			};
		}

		internal static T Add<T>(T t) where T : Tween { running.Add(t); return t; }
		public static Sequence Sequence() => Add(new Sequence());

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
			Make(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b, null);
		public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
			Make(getter, setter, endValue, duration, Vector3.LerpUnclamped, (a, b) => a + b, null);

		internal static Tweener Make<T>(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add, object target)
		{
			var tw = new Tweener { duration = duration, target = target };
			T from = default, to = default;
			tw.startup = () =>
			{
				from = getter();
				to = tw.relative ? add(from, endValue) : endValue;
				if (tw.isFrom) { T swap = from; from = to; to = swap; }
			};
			tw.apply = t => setter(lerp(from, to, t));
			return Add(tw);
		}

		public static bool IsTweening(object target) => running.Any(t => ReferenceEquals(t.target, target) && t.IsPlaying());
		internal static int Kill(object target)
		{
			Tween[] found = running.Where(t => ReferenceEquals(t.target, target)).ToArray();
			foreach (Tween t in found) t.Kill();
			return found.Length;
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
		public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops == 0 ? 1 : loops; return t; }
		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loopType = loopType; return t.SetLoops(loops); }
		public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
		public static T SetRelative<T>(this T t, bool relative = true) where T : Tween { t.relative = relative; return t; }
		public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
		/// <summary>Jumps to the given value now and tweens back to the current one.</summary>
		public static T From<T>(this T t) where T : Tweener
		{
			t.isFrom = true;
			t.started = true;
			t.Startup();
			t.Apply(0);
			return t;
		}
	}

	public static class ShortcutExtensions
	{
		static Tweener V3(object target, DOGetter<Vector3> get, DOSetter<Vector3> set, Vector3 end, float duration) =>
			DOTween.Make(get, set, end, duration, Vector3.LerpUnclamped, (a, b) => a + b, target);
		static Tweener F(object target, DOGetter<float> get, DOSetter<float> set, float end, float duration) =>
			DOTween.Make(get, set, end, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b, target);
		static Tweener C(object target, DOGetter<Color> get, DOSetter<Color> set, Color end, float duration) =>
			DOTween.Make(get, set, end, duration, Color.LerpUnclamped, (a, b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a), target);

		public static Tweener DOMove(this Transform t, Vector3 end, float duration) => V3(t, () => t.position, v => t.position = v, end, duration);
		public static Tweener DOMoveY(this Transform t, float end, float duration) =>
			F(t, () => t.position.y, y => t.position = new Vector3(t.position.x, y, t.position.z), end, duration);
		public static Tweener DOLocalMove(this Transform t, Vector3 end, float duration) => V3(t, () => t.localPosition, v => t.localPosition = v, end, duration);
		public static Tweener DOLocalMoveY(this Transform t, float end, float duration) =>
			F(t, () => t.localPosition.y, y => t.localPosition = new Vector3(t.localPosition.x, y, t.localPosition.z), end, duration);
		public static Tweener DOScale(this Transform t, Vector3 end, float duration) => V3(t, () => t.localScale, v => t.localScale = v, end, duration);
		public static Tweener DOScale(this Transform t, float end, float duration) => t.DOScale(new Vector3(end, end, end), duration);
		public static Tweener DOScaleY(this Transform t, float end, float duration) =>
			F(t, () => t.localScale.y, y => t.localScale = new Vector3(t.localScale.x, y, t.localScale.z), end, duration);
		/// <summary>Rotation is not modelled: the shake only takes its time.</summary>
		public static Tweener DOShakeRotation(this Transform t, float duration, float strength, int vibrato = 10, float randomness = 90) =>
			F(t, () => 0f, _ => { }, 1f, duration);
		/// <summary>Swings the scale by punch, dying out, and ends at the starting scale.</summary>
		public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
		{
			Vector3 start = t.localScale;
			// elasticity is ignored here and the swing is a plain decaying sine, while DOTween
			// uses elasticity for how far the punch goes back past the start.
			var tw = F(t, () => 0f, k => t.localScale = start + punch * (Mathf.Sin(k * Mathf.PI * vibrato) * (1 - k)), 1f, duration);
			tw.startup = () => start = t.localScale;
			tw.ease = Ease.Linear;
			return tw;
		}
		public static Tweener DOFade(this SpriteRenderer r, float end, float duration) =>
			F(r, () => r.color.a, a => r.color = new Color(r.color.r, r.color.g, r.color.b, a), end, duration);
		public static Tweener DOFade(this Graphic g, float end, float duration) =>
			F(g, () => g.color.a, a => g.color = new Color(g.color.r, g.color.g, g.color.b, a), end, duration);
		public static Tweener DOFade(this CanvasGroup g, float end, float duration) => F(g, () => g.alpha, a => g.alpha = a, end, duration);
		public static Tweener DOColor(this Graphic g, Color end, float duration) => C(g, () => g.color, c => g.color = c, end, duration);
		public static int DOKill(this Component target) => DOTween.Kill(target);
	}

	static class Eases
	{
		const float Back = 1.70158f;
		internal static float Evaluate(Ease ease, float t)
		{
			switch (ease)
			{
				case Ease.Linear: return t;
				case Ease.InSine: return 1 - (float)Math.Cos(t * Math.PI / 2);
				case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
				case Ease.InCirc: return 1 - (float)Math.Sqrt(1 - t * t);
				case Ease.InBack: return (Back + 1) * t * t * t - Back * t * t;
				case Ease.OutBack: return 1 + (Back + 1) * (float)Math.Pow(t - 1, 3) + Back * (float)Math.Pow(t - 1, 2);
				case Ease.InElastic: return t <= 0 || t >= 1 ? t : -(float)(Math.Pow(2, 10 * t - 10) * Math.Sin((t * 10 - 10.75) * (2 * Math.PI / 3)));
				case Ease.OutElastic: return t <= 0 || t >= 1 ? t : (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * (2 * Math.PI / 3)) + 1);
				case Ease.OutBounce: return OutBounce(t);
				default: return 1 - (1 - t) * (1 - t);
			}
		}
		static float OutBounce(float t)
		{
			const float n = 7.5625f, d = 2.75f;
			if (t < 1 / d) return n * t * t;
			if (t < 2 / d) return n * (t -= 1.5f / d) * t + 0.75f;
			if (t < 2.5 / d) return n * (t -= 2.25f / d) * t + 0.9375f;
			return n * (t -= 2.625f / d) * t + 0.984375f;
		}
	}
}
