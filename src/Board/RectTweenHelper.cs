/*
 * Tweens a RectTransform toward a target scale or position, 0.2 s by default, with sine ease-in,
 * passing only x and y.
 */
using System.Collections;
using UnityEngine;
using RalbeVex.Public;

public enum RectTweenType
{
	LocalScale,
	AnchoredPosition
}

public static class RectTweenHelper
{
	public static void Tween(RectTransform rect, Vector2 to, RectTweenType type, float time = 0.2f)
	{
		if (type == RectTweenType.LocalScale)
		{
			AY_Tween.ScaleTo(rect.gameObject, AY_Tween.Hash("time", time, "x", to.x, "y", to.y, "easetype", AY_Tween.EaseType.easeInSine));
		}
		else
		{
			// Any type other than LocalScale moves the object in its parent's local space.
			AY_Tween.MoveTo(rect.gameObject, AY_Tween.Hash("time", time, "x", to.x, "y", to.y, "islocal", true, "easetype", AY_Tween.EaseType.easeInSine));
		}
	}
}
