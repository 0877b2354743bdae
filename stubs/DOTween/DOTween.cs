// Stand-in for DOTween (DG.Tweening): real tweens driven by the engine stand-in's frames, on
// scaled time or, after SetUpdate(true), unscaled time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic, OutBack, InBack, OutBounce }
	public enum LoopType { Restart, Yoyo, Incremental }
	public delegate void TweenCallback();
	public delegate T DOGetter<T>();
	public delegate void DOSetter<T>(T value);

	public abstract class Tween
	{
		internal float duration, delay, elapsed;
		internal Ease ease = DOTween.defaultEaseType;
		internal int loops = 1, loopDone;
		internal LoopType loopType;
		internal bool relative, unscaled, playing = true, killed, inSequence, started;
		internal TweenCallback onComplete;

		internal abstract void Begin();
		internal abstract void Apply(float t);

		internal float Eased(float t)
		{
			switch (ease)
			{
				case Ease.InQuad: return t * t;
				case Ease.OutQuad: return t * (2f - t);
				case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
				case Ease.InSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
				case Ease.OutSine: case Ease.Unset: return ease == Ease.Unset ? t : Mathf.Sin(t * Mathf.PI / 2f);
				case Ease.InOutSine: return -(Mathf.Cos(Mathf.PI * t) - 1f) / 2f;
				case Ease.InCubic: return t * t * t;
				case Ease.OutCubic: { float u = t - 1f; return u * u * u + 1f; }
				// OutBack, InBack, OutBounce, InOutCubic and Linear all land here and move
				// linearly in this stub, whereas DOTween gives OutBack and InBack their overshoot
				// and OutBounce its bounce.
				default: return t;
			}
		}

		/// <summary>Advances by dt seconds; returns true when finished.</summary>
		internal bool Advance(float dt)
		{
			if (killed) return true;
			if (!started)
			{
				if (delay > 0f) { delay -= dt; if (delay > 0f) return false; dt = -delay; delay = 0f; }
				started = true;
				Begin();
			}
			elapsed += dt;
			while (true)
			{
				float t = duration <= 0f ? 1f : Mathf.Clamp01(elapsed / duration);
				bool back = loopType == LoopType.Yoyo && loopDone % 2 == 1;
				Apply(Eased(back ? 1f - t : t));
				if (elapsed < duration) return false;
				loopDone++;
				if (loops >= 0 && loopDone >= loops) break;
				elapsed -= duration;
				if (duration <= 0f) return false;
				// Incremental gets no handling of its own: its start value is not read again, so
				// each loop replays from the first start, whereas DOTween adds the whole change
				// again on every loop.
				if (loopType == LoopType.Restart) Begin();
			}
			killed = true;
			onComplete?.Invoke();
			return true;
		}
	}

	public class Tweener : Tween
	{
		readonly Action begin;
		readonly Action<float> apply;
		internal Tweener(float duration, Action begin, Action<float> apply) { this.duration = duration; this.begin = begin; this.apply = apply; }
		internal override void Begin() { begin?.Invoke(); }
		internal override void Apply(float t) { apply(t); }
	}

	public class Sequence : Tween
	{
		class Item { internal float at, fed; internal Tween tween; }
		readonly List<Item> items = new List<Item>();
		float lastStart;
		internal Sequence() { ease = Ease.Linear; }
		internal void Add(Tween t, bool join)
		{
			DOTween.Detach(t);
			t.inSequence = true;
			float at = join ? lastStart : duration;
			if (!join) lastStart = duration;
			items.Add(new Item { at = at, tween = t });
			duration = Math.Max(duration, at + t.delay + t.duration * Math.Max(1, t.loops));
		}
		internal override void Begin() { }
		// Feeds each tween the time that has passed since its start in the sequence.
		internal override void Apply(float t)
		{
			float now = t * duration;
			foreach (Item i in items)
			{
				float want = now - i.at;
				if (want <= i.fed || i.tween.killed) continue;
				float dt = want - i.fed;
				i.fed = want;
				i.tween.Advance(dt);
			}
		}
	}

	public static class DOTween
	{
		public static Ease defaultEaseType = Ease.OutQuad;
		static readonly List<Tween> running = new List<Tween>();

		static DOTween()
		{
			UnityEngine.EngineHooks.AddTweenTick(Tick, () => running.Clear());
		}
		internal static T Add<T>(T t) where T : Tween { running.Add(t); return t; }
		internal static void Detach(Tween t) { running.Remove(t); }

		static void Tick(float dt)
		{
			foreach (Tween t in running.ToArray())
			{
				if (t.killed) { running.Remove(t); continue; }
				if (!t.playing) continue;
				if (t.Advance(t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime)) running.Remove(t);
			}
		}

		public static Sequence Sequence() { return Add(new Sequence()); }
		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			float start = 0f;
			// The relative flag from SetRelative is ignored here, as it is by Fade, ToColor and
			// DOLocalRotate; in DOTween a relative tween takes the end value as an offset from the
			// start.
			return Add(new Tweener(duration, () => start = getter(), t => setter(start + (endValue - start) * t)));
		}
		public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
		{
			int start = 0;
			return Add(new Tweener(duration, () => start = getter(), t => setter((int)Math.Round(start + (endValue - start) * t))));
		}
		internal static Tweener Make(float duration, Action begin, Action<float> apply) { return Add(new Tweener(duration, begin, apply)); }
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
		public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
		public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
		public static T SetLoops<T>(this T t, int loops, LoopType type) where T : Tween { t.loops = loops; t.loopType = type; return t; }
		public static T SetRelative<T>(this T t) where T : Tween { t.relative = true; return t; }
		public static T SetRelative<T>(this T t, bool rel) where T : Tween { t.relative = rel; return t; }
		public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
		public static Sequence Append(this Sequence s, Tween t) { s.Add(t, false); return s; }
		public static Sequence Join(this Sequence s, Tween t) { s.Add(t, true); return s; }
	}

	public static class TweenExtensions
	{
		public static T Play<T>(this T t) where T : Tween { t.playing = true; return t; }
		public static T Pause<T>(this T t) where T : Tween { t.playing = false; return t; }
		public static void Kill(this Tween t, bool complete = false)
		{
			if (t == null || t.killed) return;
			if (complete) { t.Apply(1f); t.killed = true; t.onComplete?.Invoke(); }
			t.killed = true;
		}
		public static bool IsPlaying(this Tween t) { return t != null && !t.killed && t.playing; }
	}

	public static class ShortcutExtensions
	{
		static Tweener V3(float d, Func<Vector3> get, Action<Vector3> set, Vector3 end)
		{
			Vector3 start = Vector3.zero;
			Tweener tw = null;
			tw = DOTween.Make(d, () => start = get(), t => set(Vector3.LerpUnclamped(start, tw.relative ? start + end : end, t)));
			return tw;
		}
		public static Tweener DOScale(this Transform tr, Vector3 end, float d) { return V3(d, () => tr.localScale, v => { if (tr != null) tr.localScale = v; }, end); }
		public static Tweener DOScale(this Transform tr, float end, float d) { return tr.DOScale(new Vector3(end, end, end), d); }
		/// <summary>
		/// The snapping argument is ignored, whereas DOTween rounds the position to whole numbers
		/// when it is true.
		/// </summary>
		public static Tweener DOLocalMove(this Transform tr, Vector3 end, float d, bool snapping = false) { return V3(d, () => tr.localPosition, v => { if (tr != null) tr.localPosition = v; }, end); }
		public static Tweener DOLocalRotate(this Transform tr, Vector3 end, float d)
		{
			Vector3 start = Vector3.zero;
			return DOTween.Make(d, () => { start = tr.localEulerAngles; start = new Vector3(Wrap(start.x), Wrap(start.y), Wrap(start.z)); },
				t => { if (tr != null) tr.localEulerAngles = Vector3.LerpUnclamped(start, end, t); });
		}
		static float Wrap(float a) { return a > 180f ? a - 360f : a; }
		/// <summary>Shakes around the start position and comes back to it.</summary>
		public static Tweener DOShakePosition(this Transform tr, float d, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
		{
			Vector3 start = Vector3.zero;
			// The vibrato, randomness, snapping and fadeOut arguments are ignored: the offset is a
			// fresh random jitter on every frame and always shrinks to zero, whereas DOTween uses
			// all four.
			return DOTween.Make(d, () => start = tr.localPosition, t =>
			{
				if (tr == null) return;
				float s = t >= 1f ? 0f : strength * (1f - t);
				tr.localPosition = start + new Vector3(UnityEngine.Random.Range(-s, s), UnityEngine.Random.Range(-s, s), 0);
			});
		}
		public static Tweener DOShakePosition(this Camera cam, float d, float strength = 3f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
		{
			return cam.transform.DOShakePosition(d, strength, vibrato, randomness, false, fadeOut);
		}
		static Tweener Fade(float d, Func<Color> get, Action<Color> set, float end)
		{
			Color start = default(Color);
			return DOTween.Make(d, () => start = get(), t => { Color c = start; c.a = start.a + (end - start.a) * t; set(c); });
		}
		static Tweener ToColor(float d, Func<Color> get, Action<Color> set, Color end)
		{
			Color start = default(Color);
			return DOTween.Make(d, () => start = get(), t => set(new Color(start.r + (end.r - start.r) * t, start.g + (end.g - start.g) * t, start.b + (end.b - start.b) * t, start.a + (end.a - start.a) * t)));
		}
		public static Tweener DOFade(this UnityEngine.UI.Graphic g, float end, float d) { return Fade(d, () => g.color, c => { if (g != null) g.color = c; }, end); }
		public static Tweener DOColor(this UnityEngine.UI.Graphic g, Color end, float d) { return ToColor(d, () => g.color, c => { if (g != null) g.color = c; }, end); }
		public static Tweener DOFade(this SpriteRenderer g, float end, float d) { return Fade(d, () => g.color, c => { if (g != null) g.color = c; }, end); }
		public static Tweener DOColor(this SpriteRenderer g, Color end, float d) { return ToColor(d, () => g.color, c => { if (g != null) g.color = c; }, end); }
		public static Tweener DOFade(this CanvasGroup g, float end, float d)
		{
			float start = 0f;
			return DOTween.Make(d, () => start = g.alpha, t => { if (g != null) g.alpha = start + (end - start) * t; });
		}
	}
}
