// Stand-in of NGUI's tweens (UITweener, TweenAlpha, TweenColor, TweenPosition, TweenScale, TweenTransform): run over frames, then report.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public float delay = 0f;
	public GameObject eventReceiver;
	public string callWhenFinished;

	float mElapsed;
	bool mFinished;

	protected abstract void OnUpdate(float factor);

	// Advances by Time.deltaTime; at the end it disables itself, then sends callWhenFinished to eventReceiver.
	protected void Update()
	{
		if (mFinished) { mFinished = false; mElapsed = 0f; }
		mElapsed += Time.deltaTime;
		if (mElapsed < delay) return;
		// The factor here always runs linearly and the tween always plays once, unlike NGUI's
		// UITweener, which also offers easing methods and Loop or PingPong styles. NGUI also
		// ignores the time scale by default, while this stub advances only by the scaled
		// Time.deltaTime.
		float factor = duration > 0f ? Mathf.Clamp01((mElapsed - delay) / duration) : 1f;
		OnUpdate(factor);
		if (factor < 1f) return;
		mFinished = true;
		enabled = false;
		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
	}

	// Gets or adds the tween on go and restarts it with the new duration; the caller sets receiver and callback afterwards.
	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.mElapsed = 0f;
		comp.mFinished = false;
		comp.duration = duration;
		comp.eventReceiver = null;
		comp.callWhenFinished = null;
		comp.enabled = true;
		return comp;
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	float alpha
	{
		get { UIWidget w = GetComponent<UIWidget>(); return w != null ? w.color.a : 1f; }
		set { UIWidget w = GetComponent<UIWidget>(); if (w != null) { Color c = w.color; c.a = value; w.color = c; } }
	}

	protected override void OnUpdate(float factor) { alpha = Mathf.Lerp(from, to, factor); }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.alpha;
		comp.to = alpha;
		return comp;
	}
}

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	protected override void OnUpdate(float factor)
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w == null) return;
		w.color = new Color(Mathf.Lerp(from.r, to.r, factor), Mathf.Lerp(from.g, to.g, factor),
			Mathf.Lerp(from.b, to.b, factor), Mathf.Lerp(from.a, to.a, factor));
	}

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor comp = Begin<TweenColor>(go, duration);
		UIWidget w = go.GetComponent<UIWidget>();
		comp.from = w != null ? w.color : Color.white;
		comp.to = color;
		return comp;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor) { transform.localPosition = Vector3.Lerp(from, to, factor); }

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = Begin<TweenPosition>(go, duration);
		comp.from = go.transform.localPosition;
		comp.to = pos;
		return comp;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float factor) { transform.localScale = Vector3.Lerp(from, to, factor); }
}

// Moves, turns and scales between two transforms; with no from, between where it stood when it began and to.
public class TweenTransform : UITweener
{
	public Transform from;
	public Transform to;

	bool mHasStart;
	Vector3 mPos;
	Quaternion mRot;
	Vector3 mScale;

	protected override void OnUpdate(float factor)
	{
		if (to == null) return;
		if (from == null && !mHasStart)
		{
			mHasStart = true;
			mPos = transform.position;
			mRot = transform.rotation;
			mScale = transform.localScale;
		}
		Vector3 pos = from != null ? from.position : mPos;
		Quaternion rot = from != null ? from.rotation : mRot;
		Vector3 scale = from != null ? from.localScale : mScale;
		transform.position = Vector3.Lerp(pos, to.position, factor);
		transform.rotation = Quaternion.Lerp(rot, to.rotation, factor);
		transform.localScale = Vector3.Lerp(scale, to.localScale, factor);
	}

	public static TweenTransform Begin(GameObject go, float duration, Transform from, Transform to)
	{
		TweenTransform comp = Begin<TweenTransform>(go, duration);
		comp.from = from;
		comp.to = to;
		comp.mHasStart = false;
		return comp;
	}
}
