// Stand-in for the tween library: components that animate a value on the engine's frame clock from
// its current value, disable themselves at the end, then call back.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public enum CSpace { Anchored }

public abstract class TweenMain : MonoBehaviour
{
	public enum Style { Once }
	public enum Method { Linear, EaseInOut }

	float duration, elapsed;
	Method method;
	UnityAction callback;

	protected static T Begin<T>(GameObject go, float duration, Method method, UnityAction callback) where T : TweenMain
	{
		T tween = go.GetComponent<T>() ?? go.AddComponent<T>();
		tween.duration = duration;
		tween.elapsed = 0;
		tween.method = method;
		tween.callback = callback;
		tween.enabled = true;
		return tween;
	}

	protected abstract void Apply(float fraction);

	protected void Update()
	{
		elapsed += Time.deltaTime;
		float fraction = Mathf.Clamp01(elapsed / duration);
		Apply(method == Method.EaseInOut ? Mathf.SmoothStep(0, 1, fraction) : fraction);
		if (fraction < 1) return;
		enabled = false;
		callback?.Invoke();
	}
}

public class TweenCGAlpha : TweenMain
{
	CanvasGroup group;
	float from, to;

	public static TweenCGAlpha Tween(GameObject go, float duration, float alpha, UnityAction callback)
	{
		var tween = Begin<TweenCGAlpha>(go, duration, Method.Linear, callback);
		tween.group = go.GetComponent<CanvasGroup>() ?? go.AddComponent<CanvasGroup>();
		tween.from = tween.group.alpha;
		tween.to = alpha;
		return tween;
	}

	protected override void Apply(float fraction) => group.alpha = from + (to - from) * fraction;
}

public class TweenAlpha : TweenMain
{
	Graphic graphic;
	float from, to;

	public static TweenAlpha Tween(GameObject go, float duration, float alpha, UnityAction callback)
	{
		var tween = Begin<TweenAlpha>(go, duration, Method.Linear, callback);
		tween.graphic = go.GetComponent<Graphic>();
		tween.from = tween.graphic.color.a;
		tween.to = alpha;
		return tween;
	}

	protected override void Apply(float fraction) => graphic.color.a = from + (to - from) * fraction;
}

public class TweenPos : TweenMain
{
	RectTransform rect;
	Vector2 from, to;

	public static TweenPos Tween(GameObject go, float duration, Vector2 from, Vector2 to, Style style, Method method, UnityAction callback, CSpace space)
	{
		var tween = Begin<TweenPos>(go, duration, method, callback);
		tween.rect = go.GetComponent<RectTransform>();
		tween.from = from;
		tween.to = to;
		return tween;
	}

	protected override void Apply(float fraction) =>
		rect.anchoredPosition = new Vector2(from.x + (to.x - from.x) * fraction, from.y + (to.y - from.y) * fraction);
}
