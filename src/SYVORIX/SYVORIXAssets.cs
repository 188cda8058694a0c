using UnityEngine;
using UnityEngine.UI;

namespace SYVORIX
{
	/// <summary>
	/// Built-in assets of the grid view: the default item prefab (a caption Text) and rounded placeholder sprites.
	/// </summary>
	public static class SYVORIXAssets
	{
		public enum SpriteEffect
		{
			None
		}

		private static GameObject gridViewItem;

		public static GameObject GetGridViewItem()
		{
			if (gridViewItem == null)
			{
				GameObject holder = new GameObject("SYVORIXAssets");
				holder.SetActive(false);
				gridViewItem = new GameObject("DefaultItem");
				gridViewItem.transform.SetParent(holder.transform, false);
				GameObject caption = new GameObject("Caption");
				caption.transform.SetParent(gridViewItem.transform, false);
				caption.AddComponent<Text>();
				gridViewItem.AddComponent<AY_GridItemViewDflt>();
			}
			return gridViewItem;
		}

		/// <summary>
		/// A blank rounded-rect placeholder sprite of the given corner radius.
		/// </summary>
		public static Sprite GetRoundRect(int radius, SpriteEffect effect)
		{
			Sprite sprite = Sprite.Create(new Texture2D(radius * 2 + 1, radius * 2 + 1), new Rect(0, 0, radius * 2 + 1, radius * 2 + 1), new Vector2(0.5f, 0.5f));
			sprite.name = "RoundRect" + radius;
			return sprite;
		}
	}

	/// <summary>
	/// The default grid item view: shows the item's caption.
	/// </summary>
	public class AY_GridItemViewDflt : AY_GridView.AY_GridItemViewBase
	{
		protected override void OnCommitData(AY_GridView.GridItem item)
		{
			base.OnCommitData(item);
			Text caption = GetComponentInChildren<Text>(true);
			if (caption != null)
			{
				caption.text = item.caption;
			}
			interactable = item.interactable;
		}
	}
}
