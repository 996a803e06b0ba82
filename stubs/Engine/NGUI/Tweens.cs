// Stand-in for NGUI's tweens (UITweener, TweenAlpha, TweenPosition, TweenScale, TweenColor): advance with Time.deltaTime, then run onFinished.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	/// <summary>
	/// Only these four curves. NGUI's Method also has BounceIn and BounceOut, and its tweener also
	/// applies an animationCurve.
	/// </summary>
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut }
	public enum Style { Once, Loop, PingPong }

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public float delay;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	bool mStarted;
	float mWait;
	float mFactor;
	float mDir = 1f;

	// 0 at the start (from), 1 at the end (to).
	public float tweenFactor { get { return mFactor; } set { mFactor = Math.Clamp(value, 0f, 1f); } }

	// A tween runs once Begin, Play or ResetToBeginning was called (a scene's tweens would have been set up already).
	bool mArmed;

	protected virtual void Update()
	{
		// A tween here waits for Begin, Play or ResetToBeginning, while NGUI's tweener plays as
		// soon as it is enabled.
		if (!mArmed) return;
		// Always scaled time. NGUI's tweener uses unscaled time while ignoreTimeScale is set,
		// which is its default.
		float dt = Time.deltaTime;
		if (!mStarted) { mStarted = true; mWait = delay; }
		if (mWait > 0f)
		{
			mWait -= dt;
			if (mWait > 0f) return;
			dt = -mWait;
			mWait = 0f;
		}
		mFactor += duration > 0f ? mDir * dt / duration : mDir * 2f;
		bool finished = false;
		if (style == Style.Loop) { if (mFactor > 1f) mFactor -= (float)Math.Floor(mFactor); }
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f) { mFactor = 2f - mFactor; mDir = -mDir; }
			else if (mFactor < 0f) { mFactor = -mFactor; mDir = -mDir; }
		}
		else finished = mFactor >= 1f && mDir > 0f || mFactor <= 0f && mDir < 0f;
		mFactor = Math.Clamp(mFactor, 0f, 1f);
		Sample(mFactor, finished);
		if (finished)
		{
			enabled = false;
			// NGUI also sets UITweener.current to this tweener while onFinished runs; the stub has
			// no such field.
			EventDelegate.Execute(new List<EventDelegate>(onFinished));
		}
	}

	public void Sample(float factor, bool isFinished)
	{
		float f = Math.Clamp(factor, 0f, 1f);
		switch (method)
		{
			case Method.EaseIn: f = f * f; break;
			case Method.EaseOut: f = 1f - (1f - f) * (1f - f); break;
			case Method.EaseInOut: f = f * f * (3f - 2f * f); break;
		}
		OnUpdate(f, isFinished);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	public void AddOnFinished(EventDelegate del) { EventDelegate.Add(onFinished, del); }
	public void AddOnFinished(EventDelegate.Callback del) { EventDelegate.Add(onFinished, del); }

	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }

	// Starts (or turns) the tween and takes its first step at once.
	public void Play(bool forward)
	{
		mDir = forward ? 1f : -1f;
		mArmed = true;
		enabled = true;
		Update();
	}

	public void ResetToBeginning()
	{
		mStarted = false;
		mArmed = true;
		mFactor = mDir < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}

	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = NGUITools.Find<T>(go);
		if (comp == null) comp = go.AddComponent<T>();
		comp.mStarted = false;
		comp.mArmed = true;
		comp.mFactor = 0f;
		comp.mDir = 1f;
		comp.duration = duration;
		comp.style = Style.Once;
		comp.enabled = true;
		return comp;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Vector3 value { get { return transform.localPosition; } set { transform.localPosition = value; } }

	protected override void OnUpdate(float f, bool isFinished)
	{
		value = new Vector3(from.x + (to.x - from.x) * f, from.y + (to.y - from.y) * f, from.z + (to.z - from.z) * f);
	}

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = Begin<TweenPosition>(go, duration);
		comp.from = comp.value;
		comp.to = pos;
		if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
		return comp;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }

	protected override void OnUpdate(float f, bool isFinished)
	{
		value = new Vector3(from.x + (to.x - from.x) * f, from.y + (to.y - from.y) * f, from.z + (to.z - from.z) * f);
	}
}

// Fades the UIWidget or UIPanel on the same object.
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	public float value
	{
		get { UIRect r = NGUITools.Find<UIRect>(gameObject); return r != null ? r.alpha : 1f; }
		set { UIRect r = NGUITools.Find<UIRect>(gameObject); if (r != null) r.alpha = value; }
	}

	protected override void OnUpdate(float f, bool isFinished) { value = from + (to - from) * f; }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.value;
		comp.to = alpha;
		if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
		return comp;
	}
}

// Tints the UIWidget on the same object.
public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	public Color value
	{
		get { UIWidget w = NGUITools.Find<UIWidget>(gameObject); return w != null ? w.color : Color.white; }
		set { UIWidget w = NGUITools.Find<UIWidget>(gameObject); if (w != null) w.color = value; }
	}

	protected override void OnUpdate(float f, bool isFinished)
	{
		value = new Color(from.r + (to.r - from.r) * f, from.g + (to.g - from.g) * f, from.b + (to.b - from.b) * f, from.a + (to.a - from.a) * f);
	}

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor comp = Begin<TweenColor>(go, duration);
		comp.from = comp.value;
		comp.to = color;
		if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
		return comp;
	}
}
