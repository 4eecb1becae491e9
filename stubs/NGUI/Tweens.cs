// NGUI replacement: tweens that animate from the current value to a target over their duration, frame by frame.
using System;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration;
	public int tweenGroup;

	float elapsed;
	Action onFinished;

	/// <summary>
	/// What runs once when the tween ends.
	/// </summary>
	public void SetOnFinished(Action callback)
	{
		onFinished = callback;
	}

	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T tween = go.GetComponent<T>();
		if (tween == null)
		{
			tween = go.AddComponent<T>();
		}
		tween.duration = duration;
		tween.elapsed = 0f;
		tween.enabled = true;
		return tween;
	}

	protected abstract void Apply(float factor);

	void Update()
	{
		elapsed += Time.deltaTime;
		// Only linear here, with no animation curve, delay or loop style as NGUI's tweens have; a
		// zero duration reaches the target at the next Update, not at once inside Begin as in
		// NGUI.
		float factor = duration > 0f ? Math.Min(1f, elapsed / duration) : 1f;
		Apply(factor);
		if (factor >= 1f)
		{
			enabled = false;
			Action finished = onFinished;
			onFinished = null;
			if (finished != null)
			{
				finished();
			}
		}
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition tween = Begin<TweenPosition>(go, duration);
		tween.from = go.transform.localPosition;
		tween.to = pos;
		return tween;
	}

	protected override void Apply(float factor)
	{
		transform.localPosition = Vector3.Lerp(from, to, factor);
	}
}

public class TweenScale : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale tween = Begin<TweenScale>(go, duration);
		tween.from = go.transform.localScale;
		tween.to = scale;
		return tween;
	}

	protected override void Apply(float factor)
	{
		transform.localScale = Vector3.Lerp(from, to, factor);
	}
}

/// <summary>
/// Animates the colour of the UILabel on the same object.
/// </summary>
public class TweenColor : UITweener
{
	public Color from;
	public Color to;

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor tween = Begin<TweenColor>(go, duration);
		tween.from = go.GetComponent<UILabel>().color;
		tween.to = color;
		return tween;
	}

	protected override void Apply(float factor)
	{
		GetComponent<UILabel>().color = Color.Lerp(from, to, factor);
	}
}
