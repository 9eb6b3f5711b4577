// Stands in for the LeanTween tweening package: moves, rotates and scales objects, or feeds a
// value to a named method, over time with an ease, run frame by frame by a hidden runner object.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Only these three eases exist here, while LeanTween's own LeanTweenType offers many more, such as
/// easeInQuad or easeOutElastic.
/// </summary>
public enum LeanTweenType { linear, easeOutCubic, easeOutBounce }

public static class LeanTween
{
	const string RunnerName = "~LeanTween";

	class Tween
	{
		public GameObject target;
		public float time, passed;
		public LeanTweenType ease;
		public System.Action<float> apply;
	}

	class Runner : MonoBehaviour
	{
		public List<Tween> tweens = new List<Tween>();

		void Update()
		{
			foreach (Tween tween in tweens.ToArray())
			{
				if (!tweens.Contains(tween))
					continue;
				if (tween.target == null)
				{
					tweens.Remove(tween);
					continue;
				}
				tween.passed += Time.deltaTime;
				float ratio = tween.time > 0f ? Mathf.Clamp01(tween.passed / tween.time) : 1f;
				if (ratio >= 1f)
					tweens.Remove(tween);
				tween.apply(Ease(tween.ease, ratio));
			}
		}
	}

	static Runner FindRunner(bool create)
	{
		GameObject go = GameObject.Find(RunnerName);
		if (go == null && create)
		{
			go = new GameObject(RunnerName);
			Object.DontDestroyOnLoad(go);
			go.AddComponent<Runner>();
		}
		return go == null ? null : go.GetComponent<Runner>();
	}

	static void Add(GameObject target, float time, Hashtable options, System.Action<float> apply)
	{
		LeanTweenType ease = options != null && options.ContainsKey("ease") ? (LeanTweenType)options["ease"] : LeanTweenType.linear;
		FindRunner(true).tweens.Add(new Tween { target = target, time = time, ease = ease, apply = apply });
	}

	static float Ease(LeanTweenType ease, float t)
	{
		switch (ease)
		{
		case LeanTweenType.easeOutCubic:
			t = 1f - t;
			return 1f - t * t * t;
		case LeanTweenType.easeOutBounce:
			if (t < 1f / 2.75f)
				return 7.5625f * t * t;
			if (t < 2f / 2.75f)
			{
				t -= 1.5f / 2.75f;
				return 7.5625f * t * t + 0.75f;
			}
			if (t < 2.5f / 2.75f)
			{
				t -= 2.25f / 2.75f;
				return 7.5625f * t * t + 0.9375f;
			}
			t -= 2.625f / 2.75f;
			return 7.5625f * t * t + 0.984375f;
		default:
			return t;
		}
	}

	static float Between(float from, float to, float ratio)
	{
		return from + (to - from) * ratio;
	}

	public static void value(GameObject gameObject, string method, float from, float to, float time)
	{
		Add(gameObject, time, null, ratio => gameObject.SendMessage(method, Between(from, to, ratio)));
	}

	public static void moveY(GameObject gameObject, float to, float time, Hashtable options)
	{
		Transform transform = gameObject.transform;
		float from = transform.position.y;
		Add(gameObject, time, options, ratio => {
			Vector3 position = transform.position;
			position.y = Between(from, to, ratio);
			transform.position = position;
		});
	}

	public static void moveZ(GameObject gameObject, float to, float time, Hashtable options)
	{
		Transform transform = gameObject.transform;
		float from = transform.position.z;
		Add(gameObject, time, options, ratio => {
			Vector3 position = transform.position;
			position.z = Between(from, to, ratio);
			transform.position = position;
		});
	}

	public static void moveLocal(GameObject gameObject, Vector3 to, float time)
	{
		Transform transform = gameObject.transform;
		Vector3 from = transform.localPosition;
		Add(gameObject, time, null, ratio => transform.localPosition = from + (to - from) * ratio);
	}

	public static void moveLocalX(GameObject gameObject, float to, float time, Hashtable options = null)
	{
		MoveLocalAxis(gameObject, 0, to, time, options);
	}

	public static void moveLocalY(GameObject gameObject, float to, float time, Hashtable options = null)
	{
		MoveLocalAxis(gameObject, 1, to, time, options);
	}

	public static void moveLocalZ(GameObject gameObject, float to, float time, Hashtable options = null)
	{
		MoveLocalAxis(gameObject, 2, to, time, options);
	}

	static void MoveLocalAxis(GameObject gameObject, int axis, float to, float time, Hashtable options)
	{
		Transform transform = gameObject.transform;
		Vector3 start = transform.localPosition;
		float from = axis == 0 ? start.x : axis == 1 ? start.y : start.z;
		Add(gameObject, time, options, ratio => {
			Vector3 position = transform.localPosition;
			float value = Between(from, to, ratio);
			if (axis == 0) position.x = value; else if (axis == 1) position.y = value; else position.z = value;
			transform.localPosition = position;
		});
	}

	// Each angle turns the short way round, e.g. from 350 to 10 through 0.
	public static void rotateLocal(GameObject gameObject, Vector3 to, float time, Hashtable options)
	{
		Transform transform = gameObject.transform;
		Vector3 from = transform.localRotation.eulerAngles;
		Vector3 turn = new Vector3(ShortTurn(from.x, to.x), ShortTurn(from.y, to.y), ShortTurn(from.z, to.z));
		Add(gameObject, time, options, ratio => transform.localRotation = Quaternion.Euler(from + turn * ratio));
	}

	static float ShortTurn(float from, float to)
	{
		return ((to - from) % 360f + 540f) % 360f - 180f;
	}

	public static void scale(GameObject gameObject, Vector3 to, float time)
	{
		Transform transform = gameObject.transform;
		Vector3 from = transform.localScale;
		Add(gameObject, time, null, ratio => transform.localScale = from + (to - from) * ratio);
	}

	public static void cancel(GameObject gameObject)
	{
		Runner runner = FindRunner(false);
		if (runner != null)
			runner.tweens.RemoveAll(tween => tween.target == gameObject);
	}
}
