/*
 * Animates the scale, position or CanvasGroup alpha of a GameObject. The public methods capture
 * start and end values immediately. Run then starts DoTween on an AY_Tween component of the
 * target, adding one if missing. DoTween waits out the delay, calls apply each frame with an eased
 * fraction, and finishes with 1. On an inactive or disabled target, the end value is applied at
 * once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Tweens on the game clock, driven by a hash of arguments: "time", "delay", "easetype", "x", "y", "z", "islocal", "alpha".
/// </summary>
public class AY_Tween : MonoBehaviour
{
	public enum EaseType { linear, easeInSine, easeOutSine, easeInOutSine, easeOutBack }

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		// Pairs arguments as key then value: a trailing unpaired argument is dropped and a
		// repeated key keeps its last value. Hash("time", 0.5f, "x", 2) gives time 0.5 and x 2.
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	static float Get(Hashtable args, string key, float defaultValue)
	{
		// Convert.ToSingle also accepts int and double values.
		return args.ContainsKey(key) ? System.Convert.ToSingle(args[key]) : defaultValue;
	}

	static float Ease(EaseType type, float t)
	{
		switch (type)
		{
			case EaseType.easeInSine: return 1 - Mathf.Cos(t * Mathf.PI * 0.5f);
			case EaseType.easeOutSine: return Mathf.Sin(t * Mathf.PI * 0.5f);
			case EaseType.easeInOutSine: return 0.5f * (1 - Mathf.Cos(t * Mathf.PI));
			// Gives 0 at t = 0, because t becomes -1 and 1·(-2.70158 + 1.70158) + 1 = 0, and 1 at
			// t = 1, but rises above 1 in between. That overshoot is why the apply callbacks use
			// LerpUnclamped.
			case EaseType.easeOutBack:
				float s = 1.70158f;
				t -= 1;
				return t * t * ((s + 1) * t + s) + 1;
			default: return t;
		}
	}

	static void Run(GameObject target, Hashtable args, System.Action<float> apply)
	{
		AY_Tween tween = target.GetComponent<AY_Tween>();
		if (tween == null)
		{
			tween = target.AddComponent<AY_Tween>();
		}
		if (tween.isActiveAndEnabled)
		{
			tween.StartCoroutine(tween.DoTween(args, apply));
		}
		else
		{
			apply(1);
		}
	}

	IEnumerator DoTween(Hashtable args, System.Action<float> apply)
	{
		float delay = Get(args, "delay", 0);
		if (delay > 0)
		{
			yield return new WaitForSeconds(delay);
		}
		float time = Get(args, "time", 1);
		// easetype must hold a boxed EaseType, or this cast throws.
		EaseType ease = args.ContainsKey("easetype") ? (EaseType)args["easetype"] : EaseType.easeOutSine;
		float start = Time.time;
		// A time of 0 or less skips the loop, so the end value is applied right after any delay
		// without dividing by zero.
		while (Time.time - start < time)
		{
			apply(Ease(ease, (Time.time - start) / time));
			yield return null;
		}
		// Lands exactly on the end value, since every in-loop fraction stays below 1 before
		// easing.
		apply(1);
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Vector3 from = target.transform.localScale;
		Vector3 to = new Vector3(Get(args, "x", from.x), Get(args, "y", from.y), Get(args, "z", from.z));
		Run(target, args, (float t) => target.transform.localScale = Vector3.LerpUnclamped(from, to, t));
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		bool isLocal = args.ContainsKey("islocal") && (bool)args["islocal"];
		Vector3 from = isLocal ? target.transform.localPosition : target.transform.position;
		Vector3 to = new Vector3(Get(args, "x", from.x), Get(args, "y", from.y), Get(args, "z", from.z));
		Run(target, args, (float t) =>
		{
			Vector3 p = Vector3.LerpUnclamped(from, to, t);
			if (isLocal) target.transform.localPosition = p; else target.transform.position = p;
		});
	}

	static CanvasGroup Group(GameObject target)
	{
		CanvasGroup group = target.GetComponent<CanvasGroup>();
		return group != null ? group : target.AddComponent<CanvasGroup>();
	}

	public static void UGUIFadeTo(GameObject target, Hashtable args)
	{
		CanvasGroup group = Group(target);
		float from = group.alpha;
		float to = Get(args, "alpha", 0);
		Run(target, args, (float t) => group.alpha = Mathf.LerpUnclamped(from, to, t));
	}

	public static void UGUIFadeFrom(GameObject target, Hashtable args)
	{
		CanvasGroup group = Group(target);
		float to = group.alpha;
		float from = Get(args, "alpha", 0);
		// The start alpha shows at once, before any delay, and the tween returns to the alpha the
		// group had.
		group.alpha = from;
		Run(target, args, (float t) => group.alpha = Mathf.LerpUnclamped(from, to, t));
	}
}

namespace RalbeVex.Public
{
	/// <summary>
	/// Named events that any part of the game can raise or listen to.
	/// </summary>
	public class AY_EventDispatcher
	{
		private static AY_EventDispatcher _instance;
		private Dictionary<string, UnityEvent> events = new Dictionary<string, UnityEvent>();

		public static AY_EventDispatcher Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new AY_EventDispatcher();
				}
				return _instance;
			}
		}

		public void AddListener(string eventName, UnityAction action)
		{
			if (!events.ContainsKey(eventName))
			{
				events[eventName] = new UnityEvent();
			}
			events[eventName].AddListener(action);
		}

		public void RemoveListener(string eventName, UnityAction action)
		{
			if (events.ContainsKey(eventName))
			{
				events[eventName].RemoveListener(action);
			}
		}

		public void Dispatch(string eventName)
		{
			// An event nobody has listened to is ignored.
			if (events.ContainsKey(eventName))
			{
				events[eventName].Invoke();
			}
		}
	}
}
