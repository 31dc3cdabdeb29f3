// Stand-in for DOTween (DG.Tweening), the tweening library: tweens that really move over time with
// their ease, updated by the engine stand-in's frames. Only what the game's scripts call.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public enum Ease { OutQuad, Linear, OutSine, OutQuart, OutQuint, OutBack, OutElastic }

	public delegate void TweenCallback();

	namespace Core
	{
		public delegate T DOGetter<out T>();
		public delegate void DOSetter<in T>(T value);
	}

	public class Tween
	{
		internal float duration, delay, elapsed;
		internal Ease ease = Ease.OutQuad;
		internal TweenCallback onComplete;
		internal UnityEngine.Object target;
		internal Action<float> apply;
		internal bool killed;

		/// <summary>
		/// Kill takes no argument here, so it cannot complete the tween as DOTween's Kill(true)
		/// does; the tween only leaves the list at the next update, and its OnComplete never runs.
		/// </summary>
		public void Kill() { killed = true; }
	}

	public class Tweener : Tween { }

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
		public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
		public static T SetTarget<T>(this T t, UnityEngine.Object target) where T : Tween { t.target = target; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
	}

	public static class DOTween
	{
		static readonly List<Tween> running = new List<Tween>();
		static bool hooked;

		/// <summary>
		/// Init here takes no settings and returns nothing, while DOTween.Init takes the recycling,
		/// safe-mode and log options and returns an object for further settings.
		/// </summary>
		public static void Init() { Hook(); }

		// Stops the running tweens of that target, with no OnComplete.
		public static void Kill(UnityEngine.Object target)
		{
			foreach (Tween t in running)
				if (ReferenceEquals(t.target, target)) t.killed = true;
		}

		static void Hook()
		{
			if (hooked) return;
			hooked = true;
			Driver.AfterUpdate += Update;
			Driver.OnReset += running.Clear;
		}

		internal static Tweener Start(UnityEngine.Object target, float duration, Action<float> apply)
		{
			Hook();
			Tweener t = new Tweener { target = target, duration = duration, apply = apply };
			running.Add(t);
			return t;
		}

		public static Tweener ToAlpha(Core.DOGetter<Color> getter, Core.DOSetter<Color> setter, float endValue, float duration)
		{
			float from = float.NaN;
			return Start(null, duration, k =>
			{
				Color c = getter();
				if (float.IsNaN(from)) from = c.a;
				c.a = from + (endValue - from) * k;
				setter(c);
			});
		}

		static void Update(float dt)
		{
			foreach (Tween t in running.ToArray())
			{
				if (t.killed || (!ReferenceEquals(t.target, null) && t.target == null)) { running.Remove(t); continue; }
				t.elapsed += dt;
				if (t.elapsed < t.delay) continue;
				float k = t.duration <= 0f ? 1f : Mathf.Clamp01((t.elapsed - t.delay) / t.duration);
				try
				{
					t.apply(Evaluate(t.ease, k));
					if (k >= 1f)
					{
						running.Remove(t);
						t.onComplete?.Invoke();
					}
				}
				catch (Exception e)
				{
					running.Remove(t);
					Debug.LogError(e);
				}
			}
		}

		static float Evaluate(Ease ease, float k)
		{
			switch (ease)
			{
				case Ease.Linear: return k;
				case Ease.OutSine: return Mathf.Sin(k * Mathf.PI / 2f);
				case Ease.OutQuart: return 1f - Mathf.Pow(1f - k, 4f);
				case Ease.OutQuint: return 1f - Mathf.Pow(1f - k, 5f);
				case Ease.OutBack: { const float s = 1.70158f; float m = k - 1f; return 1f + (s + 1f) * m * m * m + s * m * m; }
				case Ease.OutElastic: return k <= 0f || k >= 1f ? k : Mathf.Pow(2f, -10f * k) * Mathf.Sin((k * 10f - 0.75f) * (2f * Mathf.PI / 3f)) + 1f;
				default: return 1f - (1f - k) * (1f - k);
			}
		}
	}

	public static class ShortcutExtensions
	{
		static Tweener Move(Transform t, float duration, Func<Vector3> from, Func<Vector3, float, Vector3> at, Action<Vector3> set)
		{
			Vector3 start = Vector3.zero;
			bool begun = false;
			return DOTween.Start(t, duration, k =>
			{
				if (!begun) { start = from(); begun = true; }
				set(at(start, k));
			});
		}

		public static Tweener DOMoveX(this Transform t, float endValue, float duration)
		{
			return Move(t, duration, () => t.position, (s, k) => new Vector3(s.x + (endValue - s.x) * k, t.position.y, t.position.z), v => t.position = v);
		}

		public static Tweener DOMoveY(this Transform t, float endValue, float duration)
		{
			return Move(t, duration, () => t.position, (s, k) => new Vector3(t.position.x, s.y + (endValue - s.y) * k, t.position.z), v => t.position = v);
		}

		public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration)
		{
			return Move(t, duration, () => t.localPosition, (s, k) => new Vector3(s.x + (endValue - s.x) * k, t.localPosition.y, t.localPosition.z), v => t.localPosition = v);
		}

		public static Tweener DOScale(this Transform t, float endValue, float duration)
		{
			Vector3 end = new Vector3(endValue, endValue, endValue);
			return Move(t, duration, () => t.localScale, (s, k) => s + (end - s) * k, v => t.localScale = v);
		}
	}
}
