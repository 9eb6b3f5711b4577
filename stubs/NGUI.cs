// Stands in for the NGUI user-interface package: widgets (labels, sprites, textures) that hold what
// they show, a checkbox that tells its receiver when it changes, and tweens of alpha, scale and
// position that run frame by frame while enabled.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}
}

public class UILabel : UIWidget
{
	public string text = "";
	public UIFont font;
}

public class UISprite : UIWidget
{
	public string spriteName;
	public float fillAmount = 1f;
}

public class UITexture : UIWidget
{
	public Texture2D mainTexture;
}

public class UIFont : MonoBehaviour
{
}

// Setting isChecked sends functionName(bool) to eventReceiver; checking one box unchecks the other
// boxes under the same radioButtonRoot first.
public class UICheckbox : MonoBehaviour
{
	public Transform radioButtonRoot;
	public GameObject eventReceiver;
	public string functionName;

	bool checkedValue;

	public bool isChecked
	{
		get { return checkedValue; }
		set
		{
			if (checkedValue == value)
				return;
			if (value && radioButtonRoot != null)
			{
				foreach (UICheckbox other in radioButtonRoot.GetComponentsInChildren<UICheckbox>(true))
				{
					if (other != this)
						other.isChecked = false;
				}
			}
			checkedValue = value;
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
				eventReceiver.SendMessage(functionName, value);
		}
	}
}

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;

	float factor;
	bool forward = true;

	void Update()
	{
		float step = duration > 0f ? Time.deltaTime / duration : 1f;
		factor = Mathf.Clamp01(factor + (forward ? step : -step));
		Sample(factor);
		if (factor == (forward ? 1f : 0f))
			enabled = false;
	}

	public void Reset()
	{
		factor = forward ? 0f : 1f;
	}

	public void Play(bool forward)
	{
		this.forward = forward;
		enabled = true;
	}

	protected abstract void Sample(float factor);

	protected static T Find<T>(GameObject go) where T : UITweener
	{
		T tween = go.GetComponent<T>();
		if (tween == null)
			tween = go.AddComponent<T>();
		return tween;
	}

	// Runs from the start over duration; a duration of 0 jumps to the end at once.
	protected void Restart(float duration)
	{
		this.duration = duration;
		forward = true;
		factor = 0f;
		if (duration > 0f)
		{
			enabled = true;
		}
		else
		{
			Sample(1f);
			enabled = false;
		}
	}
}

// Fades every widget on the object and under it.
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	float alpha
	{
		get
		{
			Component[] widgets = GetComponentsInChildren(typeof(UIWidget), true);
			return widgets.Length > 0 ? ((UIWidget)widgets[0]).alpha : 1f;
		}
		set
		{
			foreach (Component widget in GetComponentsInChildren(typeof(UIWidget), true))
				((UIWidget)widget).alpha = value;
		}
	}

	protected override void Sample(float factor)
	{
		alpha = Mathf.Lerp(from, to, factor);
	}

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha tween = Find<TweenAlpha>(go);
		tween.from = tween.alpha;
		tween.to = alpha;
		tween.Restart(duration);
		return tween;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void Sample(float factor)
	{
		transform.localScale = from + (to - from) * factor;
	}

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale tween = Find<TweenScale>(go);
		tween.from = go.transform.localScale;
		tween.to = scale;
		tween.Restart(duration);
		return tween;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void Sample(float factor)
	{
		transform.localPosition = from + (to - from) * factor;
	}

	public static TweenPosition Begin(GameObject go, float duration, Vector3 position)
	{
		TweenPosition tween = Find<TweenPosition>(go);
		tween.from = go.transform.localPosition;
		tween.to = position;
		tween.Restart(duration);
		return tween;
	}
}
