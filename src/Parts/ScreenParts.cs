using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RalbeVex.Public;
using SYVORIX;
using SYVORIX.UIFrame;

namespace SYVORIX.AY_Properties
{
	/// <summary>
	/// Pack cell states beside a count of solved levels: Ignore shows nothing (locked), Finish the arrow.
	/// </summary>
	public enum PackProcessStatus
	{
		Ignore = -1,
		Finish = -2
	}
}

/// <summary>
/// Animates the play screen's title when its text changes.
/// </summary>
public abstract class ITitleAnim : MonoBehaviour
{
	public abstract void AnimWithSize();
}

/// <summary>
/// Pops the title in from a smaller scale.
/// </summary>
public class TitlePopAnim : ITitleAnim
{
	public override void AnimWithSize()
	{
		transform.localScale = new Vector3(0.9f, 0.9f, 1f);
		AY_Tween.ScaleTo(gameObject, AY_Tween.Hash("time", 0.15f, "x", 1f, "y", 1f, "easetype", AY_Tween.EaseType.easeOutBack));
	}
}

/// <summary>
/// Makes thumbnail sprites of boards, one pixel per cell (a blank picture of the board's size), cached by board.
/// </summary>
public class LevelThumbnailCreater
{
	public static readonly LevelThumbnailCreater instance = new LevelThumbnailCreater();
	private Dictionary<string, Sprite> cache = new Dictionary<string, Sprite>();

	public void FetchThumbnail(string queue, int mapSize, bool useCache, System.Action<Sprite> callback)
	{
		Sprite sprite;
		if (!useCache || !cache.TryGetValue(queue, out sprite))
		{
			sprite = Sprite.Create(new Texture2D(mapSize, mapSize), new Rect(0, 0, mapSize, mapSize), new Vector2(0.5f, 0.5f));
			if (useCache)
			{
				cache[queue] = sprite;
			}
		}
		GameUtils.WaitForFramesDo(1, () => callback(sprite));
	}

	public void ClearCache()
	{
		cache.Clear();
	}
}
