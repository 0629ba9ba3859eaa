// Stand-in for the DaikonForge Tween library: tweens that move values over the stand-in engine's clock,
// and timelines that start them at set times.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DaikonForge.Tween
{
	public class Tween<T>
	{
		T start;
		T end;
		float duration;
		Func<float, float> easing = t => t;
		Action<Tween<T>> completed;
		Action<T> set;
		Func<T, T, float, T> lerp;

		public Tween(Action<T> set, Func<T, T, float, T> lerp)
		{
			this.set = set;
			this.lerp = lerp;
		}

		public Tween<T> SetStartValue(T value)
		{
			start = value;
			return this;
		}

		public Tween<T> SetEndValue(T value)
		{
			end = value;
			return this;
		}

		public Tween<T> SetDuration(float seconds)
		{
			duration = seconds;
			return this;
		}

		public Tween<T> SetEasing(Func<float, float> function)
		{
			easing = function;
			return this;
		}

		public Tween<T> OnCompleted(Action<Tween<T>> callback)
		{
			completed = callback;
			return this;
		}

		public Tween<T> SetAutoCleanup(bool value)
		{
			return this;
		}

		// Leaves the value alone until the delay has passed, then moves it to the end value.
		public void Play(float delay = 0)
		{
			double from = Engine.Now + delay;
			Engine.Run(() =>
			{
				if (Engine.Now < from)
				{
					return true;
				}
				float progress = duration > 0 ? (float)((Engine.Now - from) / duration) : 1;
				set(progress >= 1 ? end : lerp(start, end, easing(progress)));
				if (progress < 1)
				{
					return true;
				}
				completed?.Invoke(this);
				return false;
			});
		}
	}

	public class TweenTimeline
	{
		List<Action> tweens = new List<Action>();

		public TweenTimeline Add<T>(float time, Tween<T> tween)
		{
			tweens.Add(() => tween.Play(time));
			return this;
		}

		public TweenTimeline SetAutoCleanup(bool value)
		{
			return this;
		}

		public void Play()
		{
			tweens.ForEach(play => play());
		}
	}

	public static class TweenEasingFunctions
	{
		public static float EaseInCubic(float t)
		{
			return t * t * t;
		}
	}
}

namespace DaikonForge.Tween.Components
{
	public static class TweenComponentExtensions
	{
		public static Tween<Vector3> TweenPosition(this Component component)
		{
			return new Tween<Vector3>(v => component.transform.position = v, Vector3.Lerp);
		}

		public static Tween<Vector3> TweenScale(this Component component)
		{
			return new Tween<Vector3>(v => component.transform.localScale = v, Vector3.Lerp);
		}

		// Euler angles.
		public static Tween<Vector3> TweenRotation(this Component component)
		{
			return new Tween<Vector3>(v => component.transform.rotation = Quaternion.Euler(v), Vector3.Lerp);
		}

		// The SpriteRenderer's alpha.
		public static Tween<float> TweenAlpha(this Component component)
		{
			return new Tween<float>(a =>
			{
				SpriteRenderer renderer = component.GetComponent<SpriteRenderer>();
				Color c = renderer.color;
				renderer.color = new Color(c.r, c.g, c.b, a);
			}, (a, b, t) => a + (b - a) * t);
		}
	}
}
