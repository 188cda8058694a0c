using System.IO;
using System.Linq;
using SYVORIX;
using UnityEngine;
using UnityEngine.UI;
using UnityHost;
using Xunit;

public class GridViewTests
{
	readonly GameObject root;

	public GridViewTests()
	{
		Engine.Reset(Directory.CreateTempSubdirectory("grid").FullName);
		root = new GameObject("Canvas");
	}

	// A grid hosted as a screen hosts it: cols/rows are its layout counts (1, 0 = a vertical list);
	// an item prefab given is measured for each item's size.
	AY_GridView Grid(int count, int cols = 1, int rows = 0, float height = 300, float width = 300, Vector2 itemSize = default, GameObject measuredItem = null)
	{
		GameObject go = new GameObject("Grid");
		go.transform.SetParent(root.transform, false);
		go.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
		AY_GridView grid = go.AddComponent<AY_GridView>();
		Cloner.Set(grid, "m_padding", new RectOffset());
		if (itemSize != default) Cloner.Set(grid, "m_itemSize", itemSize);
		if (measuredItem != null)
		{
			Cloner.Set(grid, "m_itemPrefab", measuredItem);
			Cloner.Set(grid, "m_UseMeasuredItemSize", true);
		}
		Cloner.Set(grid, "m_layoutHorizontal", cols);
		Cloner.Set(grid, "m_layoutVertical", rows);
		grid.Init();
		for (int i = 0; i < count; i++) grid.AddItem("item" + i);
		Engine.Run(1);
		return grid;
	}

	// An item view as tall as ten px a letter of its caption, for a grid of measured sizes.
	class CaptionSizedView : AY_GridView.AY_GridItemViewBase
	{
		public override Vector2 MeasureSize(AY_GridView.GridItem item) { return new Vector2(300, item.caption.Length * 10); }
	}

	// Captions of the live item views, in sibling order.
	static string Shown(AY_GridView grid)
	{
		Assert.Empty(Engine.Errors);
		return string.Join(",", grid.GetComponentsInChildren<AY_GridView.AY_GridItemViewBase>().Select(v => v.data.caption));
	}

	static string Items(int from, int to)
	{
		return string.Join(",", Enumerable.Range(from, to - from + 1).Select(i => "item" + i));
	}

	static string Selected(AY_GridView grid)
	{
		return string.Join(",", grid.selectedIndices) + " " + string.Join(",", grid.selectedItems.Select(i => i.caption));
	}

	[Fact]
	public void OnlyItemsInViewGetViewsAsTheListScrolls()
	{
		// Rows of 42 + 10 spacing: 300 px show items 0-5 of 20 (content 1030 high).
		AY_GridView list = Grid(19);
		list.AddItem("item19");
		Engine.Step();
		Assert.Equal(Items(0, 5), Shown(list));
		Assert.Contains("item3", TerminalPlayer.Screen());

		list.GetComponent<ScrollRect>().normalizedPosition = Vector2.zero;
		Engine.Step();
		Assert.Equal(Items(14, 19), Shown(list));

		list.GetComponent<ScrollRect>().normalizedPosition = new Vector2(0, 0.5f);
		Engine.Step();
		Assert.Equal(Items(7, 12), Shown(list));
		Assert.Null(list.GetItem(0).gameObject);

		// Back at the top, the views follow the range last built, not the one before the add.
		list.GetComponent<ScrollRect>().normalizedPosition = new Vector2(0, 1);
		Engine.Step();
		Assert.Equal(Items(0, 5), Shown(list));
	}

	[Fact]
	public void ScrollToClampsAndPositionsTheItemAtTheTop()
	{
		AY_GridView list = Grid(20);
		ScrollRect scroll = list.GetComponent<ScrollRect>();
		RectTransform panel = list.transform.Find("Viewport/Content/ItemPanel") as RectTransform;

		list.ScrollTo(10);
		Engine.Step();
		Assert.Equal(1 - 520f / 730f, scroll.normalizedPosition.y, 4);
		Assert.Equal(Items(10, 15), Shown(list));
		Assert.Equal(-520f, panel.anchoredPosition.y);
		Assert.Equal(0f, list.GetItem(10).gameObject.transform.localPosition.y);

		list.ScrollTo(99);
		Engine.Step();
		Assert.Equal(Vector2.zero, scroll.normalizedPosition);
		Assert.Equal(Items(14, 19), Shown(list));

		list.ScrollTo(-3);
		Engine.Step();
		Assert.Equal(new Vector2(0, 1), scroll.normalizedPosition);
		Assert.Equal(Items(0, 5), Shown(list));

		// 2 columns of 160 are 330 wide: the last item clamps both axes and brings rows 4-9 into view.
		AY_GridView grid = Grid(20, 2);
		Assert.Equal(Items(0, 13), Shown(grid));
		grid.ScrollTo(19);
		Engine.Step();
		Assert.Equal(new Vector2(1, 0), grid.GetComponent<ScrollRect>().normalizedPosition);
		Assert.Equal(Items(8, 19), Shown(grid));

		// Six rows fill 302 px: a list exactly as tall as its viewport stays at the top.
		AY_GridView full = Grid(6, 1, 0, 302);
		full.ScrollTo(0);
		Engine.Step();
		Assert.Equal(new Vector2(0, 1), full.GetComponent<ScrollRect>().normalizedPosition);
		full.AddItem("item6");
		Engine.Step();
		Assert.Equal(Items(0, 5), Shown(full));

		// A row of 4 items 92.5 wide fills 400 px, and 3 columns of 120 fit in 400: both stay at the left (and top).
		AY_GridView row = Grid(4, 0, 1, 300, 400, new Vector2(92.5f, 42));
		row.ScrollTo(0);
		Engine.Step();
		Assert.Equal(Vector2.zero, row.GetComponent<ScrollRect>().normalizedPosition);
		Assert.Equal(Items(0, 3), Shown(row));
		AY_GridView wide = Grid(30, 3, 0, 300, 400, new Vector2(120, 50));
		wide.ScrollTo(0);
		Engine.Step();
		Assert.Equal(new Vector2(0, 1), wide.GetComponent<ScrollRect>().normalizedPosition);
		Assert.Equal(Items(0, 20), Shown(wide));

		// Measured heights 100, 200, 100 less the last: item 1 starts at 110 of 310, in a 100 px list.
		GameObject holder = new GameObject("Prefabs");
		holder.SetActive(false);
		GameObject sized = new GameObject("Sized");
		sized.transform.SetParent(holder.transform, false);
		sized.AddComponent<CaptionSizedView>();
		new GameObject("Content").transform.SetParent(sized.transform, false);
		AY_GridView measured = Grid(0, 1, 0, 100, 300, default, sized);
		foreach (string caption in new[] { "aaaaaaaaaa", "bbbbbbbbbbbbbbbbbbbb", "cccccccccc" }) measured.AddItem(caption);
		measured.RemoveItem(2);
		Engine.Run(1);
		measured.ScrollTo(1);
		Engine.Step();
		Assert.Equal(1 - 110f / 210f, measured.GetComponent<ScrollRect>().normalizedPosition.y, 4);
	}

	[Fact]
	public void LayoutIndexIsColumnThenRowForListsAndBothGridOrders()
	{
		AY_GridView list = Grid(10), rowFirst = Grid(10, 4), columnFirst = Grid(10, 0, 3), row = Grid(10, 0, 1);
		Assert.Equal(new[] { 0, 3 }, list.ItemLayoutIndexOf(3));
		Assert.Equal(new[] { 3, 0 }, row.ItemLayoutIndexOf(3));
		Assert.Equal(new[] { 2, 1 }, rowFirst.ItemLayoutIndexOf(6));
		Assert.Equal(new[] { 2, 1 }, columnFirst.ItemLayoutIndexOf(7));
		Assert.Equal(1, columnFirst.GetItem(7).rowIndex);
		Assert.Equal(2, columnFirst.GetItem(7).colIndex);
		Assert.Equal(new[] { -1, -1 }, rowFirst.ItemLayoutIndexOf(10));
	}

	[Fact]
	public void SelectionFollowsItsItemsThroughAddInsertAndRemove()
	{
		AY_GridView grid = Grid(10);
		int changed = -2;
		grid.onSelectChanged.AddListener(i => changed = i);
		Assert.Null(grid.selectedItem);
		grid.allowMultipleSelection = true;
		grid.SelectItem(8);
		grid.SelectItem(2);
		Assert.Equal("2,8 item2,item8", Selected(grid));

		grid.RemoveItem(5);
		Assert.Equal("2,7 item2,item8", Selected(grid));
		grid.AddItem(0, "first");
		Assert.Equal("3,8 item2,item8", Selected(grid));
		Assert.Equal(3, changed);

		grid.SelectItem(5);
		grid.RemoveItem(5);
		grid.AddItem("last");
		grid.RemoveItem(9);
		Assert.Equal("3,7 item2,item8", Selected(grid));

		grid.allowMultipleSelection = false;
		Assert.Equal("3 item2", Selected(grid));
		grid.SelectItem(6);
		Assert.Equal("6 item7", Selected(grid));

		// Changes in one frame, all in view: the views follow the list at the next frame.
		AY_GridView four = Grid(4);
		four.RemoveItem(3);
		four.RemoveItem(2);
		four.AddItem("item4");
		Engine.Step();
		Assert.Equal("item0,item1,item4", Shown(four));
	}

	[Fact]
	public void TappingAnItemViewRaisesItsClickAndSelectsIt()
	{
		AY_GridView grid = Grid(5);
		grid.AddItem("locked", interactable: false);
		AY_GridView.GridItem clicked = null;
		grid.onItemPointerClick.AddListener(item => clicked = item);
		Engine.Step();

		Assert.Null(TerminalPlayer.Tap("DefaultItem_item3"));
		Assert.Same(grid.GetItem(3), clicked);
		Assert.Equal(3, grid.selectedIndex);
		Assert.NotNull(TerminalPlayer.Tap("DefaultItem_locked"));
		Assert.Same(grid.GetItem(3), clicked);
		Assert.Empty(Engine.Errors);
	}
}
