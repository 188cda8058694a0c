/*
 * Builds the progress views in code: the pack list, the pack-by-board screen, the sub level list,
 * the win dialog and screens, the finish screen and the rate dialog. Grid makes a grid view
 * stretched over its parent less a top bar. Item makes an item prefab under holder with a Content
 * child that fills it. Each screen gets its item prefab through a Grid call, and Set writes every
 * serialized field by name.
 */
using UnityEngine;
using UnityEngine.UI;
using RalbeVex.Public;
using SYVORIX;
using SYVORIX.UIFrame;

public static partial class ViewPrefabs
{
	/// <summary>
	/// A grid view filling its parent below a bar of the given height (its viewport takes this size).
	/// </summary>
	static AY_GridView Grid(Transform parent, GameObject itemPrefab, Vector2 itemSize, float top)
	{
		AY_GridView grid = Node("GridView", parent).AddComponent<AY_GridView>();
		RectTransform rect = (RectTransform)grid.transform;
		rect.anchorMin = Vector2.zero;
		rect.anchorMax = Vector2.one;
		// The anchors make the rect follow its parent, and a height delta of -top takes the bar
		// off, e.g. top 200 leaves the parent height minus 200.
		rect.sizeDelta = new Vector2(0, -top);
		Set(grid, "m_itemPrefab", itemPrefab);
		Set(grid, "m_itemSize", itemSize);
		// An empty RectOffset means no padding around the items.
		Set(grid, "m_padding", new RectOffset());
		return grid;
	}

	/// <summary>
	/// An item prefab (outside the views, like a prefab asset) with its view and a content root that its anims move.
	/// </summary>
	static Transform Item<T>(string name, out T view) where T : Component
	{
		GameObject go = Node(name, holder.transform);
		view = go.AddComponent<T>();
		Transform content = Node("Content", go.transform).transform;
		// Content fills the item, so anims that move it start from the item's own rect.
		AY_ViewUtil.TransformFullParent((RectTransform)content);
		return content;
	}

	static GameObject MainLevelScreen()
	{
		MainLevelScreen screen = View<MainLevelScreen>("MainLevelScreen");
		Btn(screen.transform, "btn_Home", AY_Localization.GetText("Back"));
		PackItemView item;
		Transform content = Item<PackItemView>("PackItem", out item);
		Set(item, "m_IconImage", Image(content, "Icon"));
		Set(item, "m_CaptionText", Label(content, "Caption", string.Empty));
		Set(item, "m_DescText", Label(content, "Desc", string.Empty));
		Set(item, "m_ProgressText", Label(content, "Progress", string.Empty));
		Set(item, "m_ArrowImage", Image(content, "Arrow"));
		GameObject comingSoon = Node("ComingSoon", holder.transform);
		Label(comingSoon.transform, "Text", AY_Localization.GetText("ComingSoon"));
		// The coming soon prefab is handed to the pack item as m_lastItemPrefab.
		Set(item, "m_lastItemPrefab", comingSoon);
		// Pack rows of 960x200 sit below a 200-high bar.
		Set(screen, "m_gridView", Grid(screen.transform, item.gameObject, new Vector2(960, 200), 200));
		return screen.gameObject;
	}

	static GameObject PackWithBoardScreen()
	{
		PackWithBoardScreen screen = View<PackWithBoardScreen>("PackWithBoardScreen");
		Btn(screen.transform, "btn_Home", AY_Localization.GetText("Back"));

		PackItemViewWithBoard cell;
		Transform cellContent = Item<PackItemViewWithBoard>("PackItem", out cell);
		Set(cell, "m_BackImage", Image(cellContent, "Back"));
		Set(cell, "m_IconImage", Image(cellContent, "Icon"));
		Set(cell, "m_TitleText", Label(cellContent, "Title", string.Empty));
		Set(cell, "m_ProcessText", Label(cellContent, "Process", string.Empty));
		Set(cell, "m_ArrowImage", Image(cellContent, "Arrow"));
		// The line is stored as a GameObject, not as an Image.
		Set(cell, "m_LineGo", Image(cellContent, "Line").gameObject);

		PackBoardItemView board;
		Transform content = Item<PackBoardItemView>("PackBoard", out board);
		((RectTransform)board.transform).sizeDelta = new Vector2(960, 520);
		Set(board, "m_TitleText", Label(content, "Title", string.Empty));
		Set(board, "m_TitleSize", new Vector2(960, 80));
		// The inner grid of 900x120 pack cells sits below an 80-high title, the same height as
		// m_TitleSize.
		Set(board, "m_GridView", Grid(content, cell.gameObject, new Vector2(900, 120), 80));
		// A blank 960x200 sprite goes into m_ComingSprite.
		Set(board, "m_ComingSprite", Sprite.Create(new Texture2D(960, 200), new Rect(0, 0, 960, 200), new Vector2(0.5f, 0.5f)));

		// The board prefab becomes the item of the outer grid, with 960x520 as its given size, the
		// same as the board rect.
		AY_GridView grid = Grid(screen.transform, board.gameObject, new Vector2(960, 520), 200);
		// Boards hold different numbers of packs, so the outer grid is set to use measured item
		// size.
		Set(grid, "m_UseMeasuredItemSize", true);
		Set(screen, "m_gridView", grid);
		return screen.gameObject;
	}

	static GameObject SubLevelScreen()
	{
		SubLevelScreen screen = View<SubLevelScreen>("SubLevelScreen");
		Btn(screen.transform, "btn_Back", AY_Localization.GetText("Back"));
		Set(screen, "m_TitleText", Label(screen.transform, "Title", string.Empty));
		LevelItemView item;
		Transform content = Item<LevelItemView>("LevelItem", out item);
		Set(item, "m_CaptionText", Label(content, "Caption", string.Empty));
		Set(item, "m_DescText", Label(content, "Desc", string.Empty));
		Set(item, "m_ArrowImage", Image(content, "Arrow"));
		Set(screen, "m_gridView", Grid(screen.transform, item.gameObject, new Vector2(960, 150), 200));
		// m_CacheThumbnail is set on the sub level screen.
		Set(screen, "m_CacheThumbnail", true);
		return screen.gameObject;
	}

	static GameObject WinSubLevelDialog()
	{
		WinSubLevelDialog dialog = View<WinSubLevelDialog>("WinSubLevelDialog");
		Transform t = dialog.transform;
		Image(t, "Background");
		Set(dialog, "m_GradeText", Label(t, "Grade", string.Empty));
		Set(dialog, "m_PackIconImage", Image(t, "PackIcon"));
		Set(dialog, "m_InfoText", Label(t, "Info", string.Empty));
		Set(dialog, "m_ScoreText", Label(t, "Score", string.Empty));
		// Stays long enough to be read; a tap goes on at once.
		Set(dialog, "m_WaitTime", 1.5f);
		Btn(t, "btn_AfterWinSub", AY_Localization.GetText("Next"));
		return dialog.gameObject;
	}

	static GameObject WinMainLevelScreen()
	{
		WinMainLevelScreen screen = View<WinMainLevelScreen>("WinMainLevelScreen");
		Transform t = screen.transform;
		Set(screen, "m_PackNameText", Label(t, "PackName", string.Empty));
		Set(screen, "m_PackIconImage", Image(t, "PackIcon"));
		Set(screen, "m_BonuesText", Label(t, "Bonus", string.Empty));
		Set(screen, "m_ShareInfoText", Label(t, "ShareInfo", string.Empty));
		Btn(t, "btn_MainShareF", AY_Localization.GetText("ShareFacebook"));
		Btn(t, "btn_MainShareT", AY_Localization.GetText("ShareTwitter"));
		Transform next = Node("NextPack", t).transform;
		// m_HasNextPackView is set along with the NextPack node that holds the icon, the name and
		// the button.
		Set(screen, "m_HasNextPackView", true);
		Set(screen, "m_NextPackIconImage", Image(next, "Icon"));
		Set(screen, "m_NextPackNameText", Label(next, "Name", string.Empty));
		Btn(next, "btn_NextPack", AY_Localization.GetText("Next"));
		// Of the views built in this file, only this screen gets an AY_ViewAnim.
		screen.gameObject.AddComponent<AY_ViewAnim>();
		return screen.gameObject;
	}

	static GameObject FinishGameScreen()
	{
		FinishGameScreen screen = View<FinishGameScreen>("FinishGameScreen");
		Transform t = screen.transform;
		Label(t, "Text", AY_Localization.GetText("FinishGameScreen"));
		Btn(t, "btn_ShareF", AY_Localization.GetText("ShareFacebook"));
		Btn(t, "btn_ShareT", AY_Localization.GetText("ShareTwitter"));
		Btn(t, "btn_AfterFinish", AY_Localization.GetText("Next"));
		return screen.gameObject;
	}

	static GameObject RateDialog()
	{
		RateDialog dialog = PlainDialog<RateDialog>("RateDialog");
		Btn(dialog.transform, "btn_Rate", AY_Localization.GetText("Rate"));
		return dialog.gameObject;
	}
}
