/*
 * Shows a scrollable list or grid of GridItem entries while building views only for the items that
 * overlap the viewport. Init builds the Viewport/Content hierarchy, an ItemPanel that holds a
 * LayoutGroup, and a hidden typical view, then hooks the ScrollRect. Data changes go through a
 * list subclass that raises events; the handler shifts selected indices, recomputes the virtual
 * content size and raises a request flag. Update consumes the flags once per frame: UpdateItems
 * destroys views that left the viewport, creates views for new ones and moves ItemPanel to the
 * first visible item's offset, then ResizeContent sizes both panels. Item views report pointer
 * events back, and those drive selection.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Linq;
using RalbeVex.Utils;

namespace SYVORIX  
{ //namespace begin
	
public class AY_GridView : MonoBehaviour 
{//class begin

	/// <summary>
	/// None leaves the ScrollRect's scrollbar visibility as it is, Auto maps to
	/// AutoHideAndExpandViewport and Show maps to Permanent; InitView applies the mapping once.
	/// </summary>
	public enum ScrollPolicy
	{
		None = 0,
		Auto,
		Show,
	}

	[SerializeField]GameObject m_itemPrefab;//if null will use default prefab

	/// <summary>
	/// Fixed cell size used by all offset and visibility arithmetic. It is also the grid cellSize
	/// and the minimum size of any LayoutElement that CreateItemView adds. In vertical layout,
	/// measured heights can replace its height.
	/// </summary>
	[SerializeField]Vector2 m_itemSize = new Vector2(160,42);
	[SerializeField]Vector2 m_spacing = new Vector2(10f, 10f);
	/// <summary>
	/// When set, the vertical layout uses per-item heights from typicalItemView.MeasureSize, held
	/// in itemsMeasuredSize, which OnCollectionChanged keeps index-parallel to the data.
	/// </summary>
	[SerializeField]bool m_UseMeasuredItemSize;
	[SerializeField]RectOffset m_padding;
	[SerializeField]TextAnchor m_itemAlignment = TextAnchor.MiddleCenter;
	[SerializeField]bool m_HasScrollRect = true;
	[SerializeField]bool m_ScrollEnabled = true;
	[SerializeField]ScrollPolicy m_horizontalScroll;
	[SerializeField]ScrollPolicy m_verticalScroll;
	/// <summary>
	/// Initial counts copied into layoutVertical and layoutHorizontal at the end of InitView. (0,
	/// 1) gives a vertical list, (1, 0) a horizontal list, and either count above 1 a grid. Any
	/// other pair falls into the vertical else-branches of ChangeLayout, CalcContentSize,
	/// CalcInViewItems and UpdateItems.
	/// </summary>
	[SerializeField]int m_layoutVertical;
	[SerializeField]int m_layoutHorizontal = 1;
	[SerializeField]Scrollbar m_VerticalScrollbar;
	[SerializeField]AnimParam m_AnimParam = new AnimParam();

	/// <summary>
	/// Clock built from Time.deltaTime in Update; the animation scheduler measures the time between
	/// batches with it.
	/// </summary>
	float activeTime;

	/// <summary>
	/// Scroll offsets in content pixels, measured from the left and from the top, clamped by
	/// SetScrollPostion to the range 0 to (content size - viewport size).
	/// </summary>
	float horizontalPostion ;
	float verticalPostion;
	/// <summary>
	/// Virtual size of all items. It goes to content.sizeDelta so the ScrollRect can scroll the
	/// full range even though only the visible items exist.
	/// </summary>
	Vector2 contentSize;
	Vector2 viewportSize;
	/// <summary>
	/// Size of the block of views currently built, computed by CalcInViewItems; ResizeContent grows
	/// ItemPanel to it.
	/// </summary>
	Vector2 itemPreferredSizeAll;
	/// <summary>
	/// Target for the ScrollRect set by ScrollTo; Update pushes it into the ScrollRect when
	/// requestPositionScroll is set.
	/// </summary>
	Vector2 normalizedPosition = Vector2.zero;

	ScrollRect scrollRect;
	RectTransform viewport;
	RectTransform content;
	/// <summary>
	/// Top-left-anchored child of content that carries the LayoutGroup and only the visible views.
	/// UpdateItems moves it so that its first child sits at that item's true offset.
	/// </summary>
	RectTransform itemPanel;
	RectMask2D viewportMask;
	LayoutGroup layoutGroup;
	/// <summary>
	/// Inactive instance whose only use is measuring items when m_UseMeasuredItemSize is set.
	/// </summary>
	AY_GridItemViewBase typicalItemView;
	List<Vector2> itemsMeasuredSize = new List<Vector2>();
	/// <summary>
	/// Keyed by GridItem reference, not index, so a view stays tied to its item when inserts or
	/// removals shift indices.
	/// </summary>
	Dictionary<GridItem, AY_GridItemViewBase> inViewItemObjectDict = new Dictionary<GridItem, AY_GridItemViewBase>();

	/// <summary>
	/// Indices of the items overlapping the viewport, in ascending order, rebuilt by each
	/// CalcInViewItems.
	/// </summary>
	List<int> _inViewItemIndices = new List<int>();
	/// <summary>
	/// Item objects captured after the last rebuild; UpdateItems compares their live indices with
	/// _inViewItemIndices to decide whether to rebuild.
	/// </summary>
	List<GridItem> _oldInViewItems = new List<GridItem>();
	bool viewInited = false;
	/// <summary>
	/// These flags defer work to Update, so any number of changes within a frame cause one rebuild,
	/// one resize and one scroll move.
	/// </summary>
	bool requestUpdateItems = false;
	bool requestResizeContent = false;
	bool requestPositionScroll = false;
	/// <summary>
	/// Backing fields for the layout properties, whose setters run ChangeLayout on every
	/// assignment.
	/// </summary>
	int _layoutVertial;
	int _layoutHorizontal;
	bool _allowMultipleSelection;
	CanvasGroup _canvasGroup;
	float _alpha = 1f;

	#region events
	
 	/// <summary>
 	/// Serializable so onItemPointerClick can be wired in the Inspector; the NonSerialized events
 	/// below take listeners only from code.
 	/// </summary>
 	[Serializable]
	public class GridViewItemEvent:UnityEvent<GridItem>{}

	[SerializeField]
	public GridViewItemEvent onItemPointerClick = new GridViewItemEvent();
	[NonSerialized]
	public GridViewItemEvent onItemPointerEnter = new GridViewItemEvent();
	[NonSerialized]
	public GridViewItemEvent onItemPointerExit = new GridViewItemEvent();
	[NonSerialized]
	public GridViewItemEvent onItemRemoveFromView = new GridViewItemEvent();

	public GridViewItemEvent onItemCommit = new GridViewItemEvent();

	[Serializable]
	public class GridViewEvent:UnityEvent<int>{}
	
	/// <summary>
	/// Invoked with selectedIndex, the lowest selected index or -1, after every change to the
	/// selection, including shifts caused by inserts and removals.
	/// </summary>
	[SerializeField]
	public GridViewEvent onSelectChanged = new GridViewEvent();

	#endregion

	/// <summary>
	/// Method names sent through SendMessage to item view objects; OnCommitData matches the handler
	/// on AY_GridItemViewBase, and the other two are optional receivers.
	/// </summary>
	string itemSelectMethodName = "OnItemSelect";
	string itemDeselectMethodName = "OnItemDeselect";
	string itemCommitDataMethodName = "OnCommitData";

	ListCollection<GridItem> _dataCollection = new ListCollection<GridItem>();

	/// <summary>
	/// Selected indices. Multiple selection keeps the array sorted ascending, and single selection
	/// holds at most one entry. Entries are only added after a range check against the collection.
	/// </summary>
	int[] _selectedIndices = new int[0];

	/// <summary>
	/// When true, pressing on an item selects it; with multiple selection enabled, the press
	/// toggles it instead.
	/// </summary>
	public bool allowSelectOnPointerDown = true;

	public Vector2 itemSize{
		get{ return m_itemSize; }
	}
	
	public Vector2 spacing{
		get{ return m_spacing; }
	}
	
	public RectOffset padding{
		get{ return m_padding; }
	}
	/// <summary>
	/// InitView must run before the subscription because the change handler reads the hierarchy and
	/// the layout. The request flag makes the next Update build views for whatever the collection
	/// already holds.
	/// </summary>
	public void  Init()
	{
		InitView();
		_dataCollection.OnListChanged += OnCollectionChanged;
		requestUpdateItems = true;
	}
	
	/// <summary>
	/// The prefab copy is parented to content and the default copy to itemPanel. Both are
	/// deactivated, so layout groups skip them; they serve only MeasureSize calls.
	/// </summary>
	void CreateTyItemView ()
	{
		GameObject obj;
		if(m_itemPrefab)
		{
			obj = GameObject.Instantiate(m_itemPrefab);
			AY_GameObjectUtils.SetParentAndAlign(obj, content.gameObject);
			obj.name = m_itemPrefab.name + "_typical";
		}
		else
		{
			obj = CreateDefaultItemView(itemPanel.gameObject);
			obj.name = "DefaultItem_typical";
		}
		typicalItemView = obj.GetComponent<AY_GridItemViewBase>() ;
		if(typicalItemView == null)
		{
			typicalItemView = obj.AddComponent<AY_GridItemViewDflt>();
		}
		obj.SetActive(false);
	}
	
	/// <summary>
	/// Runs once, guarded by viewInited. itemPanel must exist before CreateTyItemView because the
	/// default view is parented to it. scrollSensitivity is set to one row pitch. The layout counts
	/// are assigned last: their setters run ChangeLayout, whose SetScrollRectEnabled does nothing
	/// until viewInited becomes true on the following line.
	/// </summary>
	void  InitView()
	{
		if(viewInited == false)
		{
			InitDefaultView(this.gameObject, m_HasScrollRect);

			// These paths match the names InitDefaultView gives the objects it creates just above.
			viewport = transform.Find("Viewport") as RectTransform;
			content = transform.Find("Viewport/Content") as RectTransform;
			
			viewport.SetAsFirstSibling();
			viewportMask = viewport.GetComponent<RectMask2D>();

			GameObject itemPanelObj = new GameObject("ItemPanel");
			itemPanel = itemPanelObj.AddComponent<RectTransform>();
			itemPanel.SetParent(content);
			SetContTransform(itemPanel);

			CreateTyItemView();

			// Scrollbars are found by the names CreateDefaultScrollBar gives them, so only ones
			// already under this object get wired.
			Transform verticalScrollbar = transform.Find("Scrollbar Vertical");
			Transform horizontalScrollbar = transform.Find("Scrollbar Horizontal");

			scrollRect = gameObject.GetComponent<ScrollRect>();
			if(scrollRect != null)
			{
				scrollRect.viewport = viewport;
				scrollRect.content = content;
				scrollRect.scrollSensitivity = m_itemSize.y + m_spacing.y;
				if(verticalScrollbar != null)
				{
					scrollRect.verticalScrollbar = verticalScrollbar.GetComponent<Scrollbar>();
				}
				if(horizontalScrollbar != null)
				{
					scrollRect.horizontalScrollbar = horizontalScrollbar.GetComponent<Scrollbar>();
				}
				if( m_horizontalScroll == ScrollPolicy.Auto )
				{
					scrollRect.horizontalScrollbarVisibility = ScrollRect.ScrollbarVisibility.AutoHideAndExpandViewport;
				}else if( m_horizontalScroll == ScrollPolicy.Show)
				{
					scrollRect.horizontalScrollbarVisibility = ScrollRect.ScrollbarVisibility.Permanent;
				}
				
				if( m_verticalScroll == ScrollPolicy.Auto )
				{
					scrollRect.verticalScrollbarVisibility = ScrollRect.ScrollbarVisibility.AutoHideAndExpandViewport;
				}else if( m_verticalScroll == ScrollPolicy.Show)
				{
					scrollRect.verticalScrollbarVisibility = ScrollRect.ScrollbarVisibility.Permanent;
				}
				scrollRect.enabled = scrollEnabled;
				scrollRect.onValueChanged.AddListener(OnScrollChagned);
			}

			// Until the first item change, the content and the built block both equal the viewport
			// size.
			viewportSize = GetElementSize(viewport);
			contentSize = new Vector2( viewportSize.x, viewportSize.y);
			itemPreferredSizeAll = new Vector2( viewportSize.x, viewportSize.y);
			ResizeContent();

			layoutVertical = m_layoutVertical ;
			layoutHorizontal = m_layoutHorizontal;

			viewInited = true;
		}
	}
	
	void SetDefaultTransfrom(RectTransform transform)
	{
		transform.localScale = Vector3.one;
		transform.anchorMin = new Vector2(0,1);
		transform.anchorMax = new Vector2(0,1);
	}
	
	/// <summary>
	/// Pivot and anchors at the top-left make anchoredPosition an offset from content's top-left
	/// corner, so UpdateItems moves the panel down with negative y.
	/// </summary>
	void SetContTransform(RectTransform transform)
	{
		transform.localScale = Vector3.one;
		transform.anchorMin = new Vector2(0,1);
		transform.anchorMax = new Vector2(0,1);
		transform.pivot = new Vector2(0,1);
		transform.anchoredPosition = new Vector2(0,0);
	}
	
	/// <summary>
	/// Local corners run bottom-left, top-left, top-right, bottom-right, so corners 0 and 2 give
	/// the width and corners 0 and 1 the height, without this object's scale.
	/// </summary>
	Vector2 GetElementSize(RectTransform transform)
	{
		Vector3[] corners = new Vector3[4];
		transform.GetLocalCorners(corners);
		return new Vector2(Mathf.Abs(corners[0].x -corners[2].x), Mathf.Abs(corners[0].y - corners[1].y));
	}
	
	/// <summary>
	/// Content takes the full virtual size so the ScrollRect range is right, while ItemPanel is at
	/// least the viewport size and grows to the built block. Both grid branches do the same thing.
	/// Example: viewport 300x200 and a built block 160x146 give a 300x200 panel.
	/// </summary>
	void ResizeContent()
	{
		if(viewInited)
		{
			Vector2 preferredSize = new Vector2(viewportSize.x, viewportSize.y);
			if(IsGridLayout())
			{
				if(itemPreferredSizeAll.x > preferredSize.x)
				{
					preferredSize.x = itemPreferredSizeAll.x ;
				}
				if(itemPreferredSizeAll.y > preferredSize.y)
				{
					preferredSize.y = itemPreferredSizeAll.y ;
				}
				if(GetGridStartAxis() == GridLayoutGroup.Axis.Vertical)
				{
					content.sizeDelta = new Vector2(contentSize.x, contentSize.y);
					itemPanel.sizeDelta = preferredSize;
				}else
				{
					content.sizeDelta = new Vector2(contentSize.x, contentSize.y);
					itemPanel.sizeDelta = preferredSize;
				}
			}else if(IsHorizontalLayout())
			{
				content.sizeDelta = new Vector2(contentSize.x, viewportSize.y);
				if(itemPreferredSizeAll.x > preferredSize.x)
				{
					preferredSize.x = itemPreferredSizeAll.x ;
				}
				itemPanel.sizeDelta = preferredSize;
			}else
			{
				content.sizeDelta = new Vector2(viewportSize.x, contentSize.y);
				if(itemPreferredSizeAll.y > preferredSize.y)
				{
					preferredSize.y = itemPreferredSizeAll.y ;
				}
				itemPanel.sizeDelta = preferredSize;
			}
		}
	}
	
	/// <summary>
	/// Vertical list: no fixed row count and exactly one column.
	/// </summary>
	bool IsVertialLayout()
	{
		return layoutVertical <= 0 && layoutHorizontal == 1;
	}
	bool IsHorizontalLayout()
	{
		return layoutHorizontal <= 0 && layoutVertical == 1;
	}
	/// <summary>
	/// Either count above 1 makes a grid, whatever the other count is.
	/// </summary>
	bool IsGridLayout()
	{
		return layoutHorizontal > 1 || layoutVertical > 1;
	}
	
	/// <summary>
	/// Grows rightward with a fixed row count only when rows are above 1 and columns are 0 or less.
	/// For example, (3, 0) gives 3 rows; (0, 4) or (3, 2) gives fixed columns.
	/// </summary>
	GridLayoutGroup.Axis GetGridStartAxis()
	{
		if(layoutVertical > 1 && layoutHorizontal <=0)
		{
			return GridLayoutGroup.Axis.Vertical;
		}
		return GridLayoutGroup.Axis.Horizontal;
	}
	
	/// <summary>
	/// The coroutine body runs synchronously until its first yield, so with no LayoutGroup present
	/// the group is added at once. If the old group is still there, because Destroy takes effect
	/// only at frame end, it waits one frame first.
	/// </summary>
	IEnumerator AddHorizontalLayoutGroup()
	{
		var layoutGroupCmp = itemPanel.GetComponent<LayoutGroup>();
		if(layoutGroupCmp != null)
		{
			yield return null;
		}
		var layoutGroup = itemPanel.gameObject.AddComponent<HorizontalLayoutGroup>();
		layoutGroup.spacing = m_spacing.x;
		layoutGroup.padding = m_padding;
		layoutGroup.childForceExpandWidth = false;
		layoutGroup.childForceExpandHeight = false;
		layoutGroup.childAlignment = m_itemAlignment;
		this.layoutGroup = layoutGroup;
		requestResizeContent = true;
	}
	
	IEnumerator AddVerticalLayoutGroup()
	{
		var layoutGroupCmp = itemPanel.GetComponent<LayoutGroup>();
		if(layoutGroupCmp != null)
		{
			yield return null;
		}
		var layoutGroup = itemPanel.gameObject.AddComponent<VerticalLayoutGroup>();
		layoutGroup.spacing = m_spacing.y;
		layoutGroup.padding = m_padding;
		layoutGroup.childForceExpandWidth = false;
		layoutGroup.childForceExpandHeight = false;
		layoutGroup.childAlignment = m_itemAlignment;
		this.layoutGroup = layoutGroup;
		requestResizeContent = true;
	}
	
	IEnumerator AddGridLayoutGroup()
	{
		var layoutGroupCmp = itemPanel.GetComponent<LayoutGroup>();
		if(layoutGroupCmp != null)
		{
			yield return null;
		}
		// Cell size and spacing come from the same fields as the offset arithmetic, so the grid
		// places cells where CalcInViewItems and UpdateItems expect them.
		var layoutGroup = itemPanel.gameObject.AddComponent<GridLayoutGroup>();
		layoutGroup.spacing = m_spacing;
		layoutGroup.padding = m_padding;
		layoutGroup.cellSize = m_itemSize;
		layoutGroup.childAlignment = m_itemAlignment;
		SetGridLayoutConstraint(layoutGroup);
		this.layoutGroup = layoutGroup;
		requestResizeContent = true;
	}
	
	/// <summary>
	/// A vertical start axis fills each column top to bottom with layoutVertical rows. Otherwise
	/// rows fill left to right with layoutHorizontal columns.
	/// </summary>
	void SetGridLayoutConstraint(GridLayoutGroup layoutGroup)
	{
		layoutGroup.startAxis = GetGridStartAxis();
		if(layoutGroup.startAxis == GridLayoutGroup.Axis.Vertical )
		{
			layoutGroup.constraint = GridLayoutGroup.Constraint.FixedRowCount ;
			layoutGroup.constraintCount = layoutVertical;
		}
		else
		{
			layoutGroup.constraint = GridLayoutGroup.Constraint.FixedColumnCount ;
			layoutGroup.constraintCount = layoutHorizontal;
		}
	}
	
	/// <summary>
	/// Each axis scrolls only when the content is larger than the viewport on that axis. For
	/// example, content 160x1040 in a 300x200 viewport scrolls only vertically.
	/// </summary>
	void SetScrollRectEnabled()
	{
		if(viewInited && scrollRect != null)
		{
			scrollRect.enabled = scrollEnabled;
			if(contentSize.x <= viewportSize.x)
			{
				scrollRect.horizontal = false;
			}else
			{
				scrollRect.horizontal = true;
			}
			if( contentSize.y <= viewportSize.y )
			{
				scrollRect.vertical = false;
			}else
			{
				scrollRect.vertical = true;
			}
		}
	}
	
	/// <summary>
	/// An existing group of the right type is kept, and a grid only has its constraint refreshed. A
	/// group of another type is destroyed and replaced through a coroutine, which leaves
	/// layoutGroup null until the new group exists.
	/// </summary>
	void ChangeLayout() 
	{
		if(IsHorizontalLayout())
		{
			if(layoutGroup != null)
			{
				if((layoutGroup is HorizontalLayoutGroup) == false)
				{
					GameObject.DestroyObject( layoutGroup, 0 );
					layoutGroup = null;
				}
			}
			if(layoutGroup == null)
			{
				StartCoroutine( AddHorizontalLayoutGroup() );
			}
		}else if(IsGridLayout())
		{
			if(layoutGroup != null)
			{
				if((layoutGroup is GridLayoutGroup) == false)
				{
					GameObject.DestroyObject( layoutGroup, 0 );
					layoutGroup = null;
				}
			}
			
			if(layoutGroup == null)
			{
				StartCoroutine( AddGridLayoutGroup() );
			}else
			{
				SetGridLayoutConstraint(layoutGroup as GridLayoutGroup);
			}
		}else
		{
			if(layoutGroup != null)
			{
				if((layoutGroup is VerticalLayoutGroup) == false)
				{
					GameObject.DestroyObject( layoutGroup, 0 );
					layoutGroup = null;
				}
			}
			
			if(layoutGroup == null)
			{
				StartCoroutine( AddVerticalLayoutGroup() );
			}
		}
		SetScrollRectEnabled();
	}
	
	/// <summary>
	/// Unity sends this when the RectTransform's size changes, which can happen before Init; the
	/// viewInited check skips those calls.
	/// </summary>
	void OnRectTransformDimensionsChange()
	{
		if(viewInited)
		{
			viewportSize = GetElementSize(viewport);
			CalcContentSize();
			SetScrollRectEnabled();
			requestResizeContent = true;
			requestUpdateItems = true;
		}
	}
	
	/// <summary>
	/// Horizontal example: 5 items 160 wide with spacing 10 and no padding give (170*5) - 10 = 840.
	/// A grid with 3 fixed rows and 7 items has ceil(7/3) = 3 columns, so width 500 and height at
	/// least the viewport. With 4 fixed columns and 10 items, there are 3 rows and the height is
	/// 3*52 - 10 = 146.
	/// </summary>
	void CalcContentSize()
	{
		if(IsHorizontalLayout())
		{
			contentSize.x = (m_itemSize.x + m_spacing.x)*_dataCollection.Count  - m_spacing.x +  m_padding.left + m_padding.right;
			contentSize.y = viewportSize.y;
		}else if(IsGridLayout())
		{
			if(GetGridStartAxis() == GridLayoutGroup.Axis.Vertical)
			{
				contentSize.y = (m_itemSize.y + m_spacing.y)* layoutVertical - m_spacing.y +  m_padding.top + m_padding.bottom;
				contentSize.y = Mathf.Max(contentSize.y , viewportSize.y);
				int cols =  Mathf.CeilToInt( _dataCollection.Count / (float)layoutVertical );
				contentSize.x = (m_itemSize.x + m_spacing.x)* cols - m_spacing.x + m_padding.left + m_padding.right;
			}else
			{
				contentSize.x = (m_itemSize.x + m_spacing.x)* layoutHorizontal - m_spacing.x +  m_padding.left + m_padding.right;
				contentSize.x = Mathf.Max(contentSize.x , viewportSize.x);
				
				int rows = Mathf.CeilToInt( _dataCollection.Count / (float)layoutHorizontal);
				contentSize.y = (m_itemSize.y + m_spacing.y) * rows - m_spacing.y + m_padding.top + m_padding.bottom;
			}
		}else
		{
			contentSize.x = viewportSize.x;
			// One spacing fewer than the item count, plus padding; item heights are added below,
			// either measured or fixed.
			contentSize.y = m_spacing.y* (_dataCollection.Count - 1) + m_padding.top + m_padding.bottom;
			if(m_UseMeasuredItemSize)
			{
				foreach(Vector2 itemSize in itemsMeasuredSize)
				{
					contentSize.y += itemSize.y;
				}
			}else
			{
				contentSize.y += _dataCollection.Count * m_itemSize.y;
			}
		}
	}
	
	/// <summary>
	/// Payload of a change event: the affected position and the item. A Clear event passes null
	/// instead.
	/// </summary>
	public class ListChangedValue
	{
		public int index;
		public object data;

		public ListChangedValue(int index = -1, object data = null)
		{
			this.index = index;
			this.data = data;
		}
	}
	
	public enum ListChangedKind
	{
		Add = 0,
		Insert = 1,
		Remove = 2,
		Clear = 3,
	}

	/// <summary>
	/// These members hide, not override, the List&lt;T&gt; ones, so events fire only for calls made
	/// through a ListCollection reference. Other mutators, such as AddRange, Sort or the indexer
	/// setter, raise nothing.
	/// </summary>
	public class ListCollection<T>:List<T>
	{
		public delegate void ListChanged(ListChangedKind kind, ListChangedValue value);

		public event ListChanged OnListChanged;

		public ListCollection():base()
		{
		}

		public void Add(T item)
		{
			base.Add(item);

			if(OnListChanged != null)
			{
				// Count - 1 after adding is the new item's position.
				ListChangedValue value = new ListChangedValue(Count -1, item);
				OnListChanged(ListChangedKind.Add, value);
			}
		}

		public void Insert(int index, T item)
		{
			base.Insert(index, item);
			
			if(OnListChanged != null)
			{
				ListChangedValue value = new ListChangedValue(index, item);
				OnListChanged(ListChangedKind.Insert, value);
			}
		}

		public void RemoveAt(int index)
		{
			// The item is read before removal so the event can carry it.
			object item = base[index];
			base.RemoveAt(index);

			if(OnListChanged != null)
			{
				ListChangedValue value = new ListChangedValue(index, item);
				OnListChanged(ListChangedKind.Remove, value);
			}
		}

		/// <summary>
		/// An item not in the list gives IndexOf -1, and base[-1] then throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public void Remove(T item)
		{
			RemoveAt(base.IndexOf(item));
		}

		public void Clear()
		{
			base.Clear();

			if(OnListChanged != null)
			{
				OnListChanged(ListChangedKind.Clear, null);
			}
		}
	}
	
	/// <summary>
	/// Keeps selection indices and itemsMeasuredSize aligned with positions after each change, then
	/// schedules a rebuild. A Clear event matches neither branch, so its null payload is never
	/// read.
	/// </summary>
	void OnCollectionChanged( ListChangedKind kind, ListChangedValue value)
	{
		if(kind == ListChangedKind.Remove)
		{
			if(_selectedIndices.Length > 0)
			{
				List<int> indices = new List<int>(_selectedIndices);
				// Only selections after the removed position move, selected or not: {2, 8} minus 5 is
				// {2, 7}. If the change is past the last selected index, no selection event fires.
				if(value.index <= indices[indices.Count-1] )
				{
					// The first selection after the removed position; -1 when the removed index is
					// the last selected one.
					int startIndex = indices.FindIndex(index => index > value.index);
					// When the removed index was itself selected, its entry is dropped and
					// startIndex becomes its former position, which now holds the next entry.
					// Example: {2, 5, 8} minus 5 gives {2, 8} with startIndex 1, and then {2, 7}.
					if(indices.IndexOf(value.index) != -1)
					{
						for(int i=0; i<indices.Count; i++)
						{
							if(indices[i] >= value.index)
							{
								if(indices[i] == value.index )
								{
									indices.RemoveAt(i);
								}
								startIndex = i;
								break;
							}
						}
					}

					if(indices.Count > 0)
					{
						for(int i=startIndex; i<indices.Count; i++)
						{
							indices[i] = indices[i] - 1;
						}
					}
					_selectedIndices = indices.ToArray();
					onSelectChanged.Invoke(selectedIndex);
				}
			}
			if(m_UseMeasuredItemSize)
			{
				itemsMeasuredSize.RemoveAt(value.index);
			}
		}else if(kind == ListChangedKind.Add || kind == ListChangedKind.Insert)
		{
			// Selections at or after the insert position move up: {2, 5} with an insert at 5
			// becomes {2, 6}. An Add lands past every selection, so nothing shifts and no event
			// fires.
			if(_selectedIndices.Length > 0)
			{
				List<int> indices = new List<int>(_selectedIndices);
				if(value.index <= indices[indices.Count-1] )
				{
					int startIndex = 0;
					for(int i=0; i<indices.Count; i++)
					{
						if(indices[i] >= value.index)
						{
							startIndex = i;
							break;
						}
					}
					
					for(int i=startIndex; i<indices.Count; i++)
					{
						indices[i] = indices[i] + 1;
					}
					_selectedIndices = indices.ToArray();
					onSelectChanged.Invoke(selectedIndex);
				}
			}
			if(m_UseMeasuredItemSize)
			{
				// The new item is measured with the hidden typical view, at the same position as
				// in the data.
				itemsMeasuredSize.Insert(value.index, typicalItemView.MeasureSize( value.data as GridItem));
			}
		}
		CalcContentSize();
		SetScrollRectEnabled();
		requestUpdateItems = true;
	}
	
	/// <summary>
	/// Normalized y follows ScrollRect, where 1 is the top, so the offset from the top is (1 - y)
	/// times the scrollable range. Example: content 1000, viewport 200 and y 0.25 give 0.75*800 =
	/// 600. When the content fits, the clamp yields 0.
	/// </summary>
	void SetScrollPostion(Vector2 normalizedPosition)
	{
		horizontalPostion = normalizedPosition.x * (contentSize.x - viewportSize.x) ;
		verticalPostion = (1-normalizedPosition.y) * (contentSize.y - viewportSize.y) ;
		horizontalPostion = Mathf.Max(0,  Mathf.Min(contentSize.x - viewportSize.x,horizontalPostion ));
		verticalPostion = Mathf.Max(0, Mathf.Min( contentSize.y - viewportSize.y, verticalPostion));
		
	}
	
	void OnScrollChagned(Vector2 normalizedPosition)
	{
		SetScrollPostion(normalizedPosition);
		requestUpdateItems = true;
	}
	
	GameObject CreateDefaultItemView( GameObject parent)
	{
		var prefab = SYVORIXAssets.GetGridViewItem() ;
		GameObject go = GameObject.Instantiate( prefab );
		AY_GameObjectUtils.SetParentAndAlign(go, parent);
		return go;
	}
	
	/// <summary>
	/// Compares position by position against each item's live index, so the same set in another
	/// order or with shifted indices counts as different.
	/// </summary>
	bool EqualsItems(List<int> indices, List<GridItem> items){
		if(indices == null && items != null)
		{
			return false;
		}
		if(indices != null && items == null)
		{
			return false;
		}
		if(indices.Count != items.Count )
		{
			return false;
		}
		for(int i=0; i< indices.Count; i++)
		{
			if(indices[i] != items[i].itemIndex )
			{
				return false;
			}
		}
		return true;
	}
	
	/// <summary>
	/// Stores item objects, not indices: after an insert or removal their itemIndex changes, and a
	/// removed item reports -1.
	/// </summary>
	void CaptureOldInViewItem()
	{
		_oldInViewItems.Clear();
		foreach( var itemIndex in _inViewItemIndices)
		{
			_oldInViewItems.Add(_dataCollection[itemIndex]);
		}
	}
	
	/// <summary>
	/// Lists the indices overlapping the viewport and sizes the block those items will occupy in
	/// ItemPanel. List layouts walk item spans; grids compute whole lines from the scroll offset.
	/// </summary>
	void CalcInViewItems()
	{
		_inViewItemIndices.Clear();
		
		if(IsHorizontalLayout())
		{
			// Example: offset 0, viewport 300, items 160 wide with spacing 10. Item 0 spans 0-160
			// and item 1 spans 170-330; item 2 starts at 340, past 300, so the loop stops with {0,
			// 1} and a block width of 330.
			float itemPos = m_padding.left;
			float itemEndPos ;
			for(int i=0; i<_dataCollection.Count; i++)
			{
				itemEndPos = itemPos + m_itemSize.x;
				if(itemEndPos  > horizontalPostion )
				{
					if(itemPos <= horizontalPostion + viewportSize.x)
					{
						_inViewItemIndices.Add(i);
					}else
					{
						break;
					}
				}
				itemPos += m_itemSize.x + m_spacing.x;
			}
			itemPreferredSizeAll.y = m_itemSize.y;
			itemPreferredSizeAll.x = m_padding.left + m_padding.right + _inViewItemIndices.Count * (m_itemSize.x + m_spacing.x) - m_spacing.x;
			
		}else if(IsGridLayout())
		{
			int firstVisiableItemIndex;
			int rowCount;
			int colCount;
			int totalInView ;
			if(GetGridStartAxis() == GridLayoutGroup.Axis.Vertical)
			{
				rowCount = layoutVertical;
				// One column more than the viewport can show covers a partly visible column at
				// each edge. Example: viewport 300 and pitch 170 give ceil(310/170) + 1 = 3
				// columns; with 3 rows that is 9 items, and offset 200 makes the first index
				// floor(200/170)*3 = 3.
				colCount = Mathf.CeilToInt((viewportSize.x + m_spacing.x) / (m_itemSize.x + m_spacing.x)) + 1;
				totalInView = colCount * rowCount;
				firstVisiableItemIndex = Mathf.FloorToInt( horizontalPostion / (m_itemSize.x + m_spacing.x) ) * rowCount;
			}else
			{
				colCount = layoutHorizontal;
				rowCount = Mathf.CeilToInt((viewportSize.y + m_spacing.y) / (m_itemSize.y + m_spacing.y)) + 1;
				totalInView = colCount * rowCount;
				firstVisiableItemIndex = Mathf.FloorToInt( verticalPostion / (m_itemSize.y + m_spacing.y) ) * colCount;
			}
			itemPreferredSizeAll.x = m_padding.left + m_padding.right + colCount * (m_itemSize.x + m_spacing.x) - m_spacing.x;
			itemPreferredSizeAll.y = m_padding.top + m_padding.bottom + rowCount * (m_itemSize.y + m_spacing.y) - m_spacing.y;
			firstVisiableItemIndex = Mathf.Max(0, firstVisiableItemIndex);
			// Near the end, the count is cut back to the items that exist.
			if(totalInView + firstVisiableItemIndex > _dataCollection.Count)
			{
				totalInView = _dataCollection.Count - firstVisiableItemIndex ;
			}
			for(int i=firstVisiableItemIndex; i<totalInView+firstVisiableItemIndex; i++)
			{
				_inViewItemIndices.Add(i);
			}
		}else
		{
			float itemPos = m_padding.top;
			float itemEndPos;
			// Same walk as the horizontal branch, using measured heights when enabled.
			for(int i=0; i<_dataCollection.Count; i++)
			{
				if(m_UseMeasuredItemSize)
				{//measured item size
					itemEndPos = itemPos+ itemsMeasuredSize[i].y ;
				}else
				{
					itemEndPos = itemPos + m_itemSize.y;
				}
				if(itemEndPos  > verticalPostion )
				{
					if(itemPos <= verticalPostion + viewportSize.y)
					{
						_inViewItemIndices.Add(i);
					}else
					{
						break;
					}
				}
				if(m_UseMeasuredItemSize){//measured item size
					itemPos += itemsMeasuredSize[i].y + m_spacing.y;
				}else
				{	
					itemPos += m_itemSize.y + m_spacing.y;
				}
			}
			itemPreferredSizeAll.x = m_itemSize.x;
			
			// The block height is the padding plus one spacing fewer than the visible count, plus
			// the visible items' heights.
			itemPreferredSizeAll.y = m_padding.top + m_padding.bottom + (_inViewItemIndices.Count - 1) * m_spacing.y;
			if(m_UseMeasuredItemSize)
			{
				foreach(int i in _inViewItemIndices )
				{
					itemPreferredSizeAll.y += itemsMeasuredSize[i].y;
				}
			}else{
				itemPreferredSizeAll.y += _inViewItemIndices.Count* m_itemSize.y;
			}
		}
	}

	public List<int> inViewItemIndices{
		get{ return _inViewItemIndices; }
	}

	/// <summary>
	/// Every assignment rebuilds or reconfigures the LayoutGroup through ChangeLayout; content size
	/// and visible items are recomputed only on the next data or size change.
	/// </summary>
	public int layoutVertical{
        get{ return _layoutVertial; }
        set{
			_layoutVertial = value;
            ChangeLayout();
        }       
    }

    public int layoutHorizontal{
        get{ return _layoutHorizontal; }
        set{
			_layoutHorizontal = value;
            ChangeLayout();
        }
    }
	
	/// <summary>
	/// The first entry; with multiple selection it is the lowest selected index.
	/// </summary>
	public int selectedIndex{
		get{ return _selectedIndices.Length > 0 ? _selectedIndices[0] : -1; }
	}
	public GridItem selectedItem{
		get{ return selectedIndex >= 0 ? _dataCollection[selectedIndex] : null; }
	}
	public int[] selectedIndices{
		get{ return _selectedIndices; }
	}
	public GridItem[] selectedItems{
		get{ 
			GridItem[] items = new GridItem[_selectedIndices.Length];
			for(int i=0;i<items.Length; i++)
			{
				items[i] = GetItem(_selectedIndices[i]);
			}
			return items; 
		}
	}
	
	/// <summary>
	/// Turning multiple selection off keeps only the first selected index. The others are gathered
	/// as items first because each DeselectItem call replaces _selectedIndices. Each of those calls
	/// fires onSelectChanged.
	/// </summary>
	public bool allowMultipleSelection{
		get{ return _allowMultipleSelection; }
		set{
			_allowMultipleSelection = value;
			if(value == false && _selectedIndices.Length > 0)
			{
				List<GridItem> itemList = new List<GridItem>();
				if(_selectedIndices.Length > 1)
				{
					for(int i=1; i<_selectedIndices.Length; i++)
					{
						itemList.Add(_dataCollection[ _selectedIndices[i] ] );
					}
					for(int i=0; i<itemList.Count; i++)
					{
						DeselectItem(itemList[i] );
					}
				}

				_selectedIndices = new int[]{ _selectedIndices[0] };
			}
		}
	}
	
	/// <summary>
	/// Out-of-range indices, including -1 for an unknown item, and items already selected are
	/// ignored. Multiple selection inserts the index and re-sorts; single selection replaces the
	/// array. Views are updated before listeners are told.
	/// </summary>
	public void SelectItem(int itemIndex)
	{
		if(itemIndex >= 0 && itemIndex < _dataCollection.Count)
		{
			if(ItemInSelection(_dataCollection[itemIndex]))
			{
				return;
			}
			List<int> indices = new List<int>(_selectedIndices);
			if(allowMultipleSelection)
			{
				indices.Add(itemIndex);
				indices.Sort();
				_selectedIndices = indices.ToArray();
			}else
			{
				_selectedIndices = new int[]{itemIndex};
			}
			UpdateSelection();
			onSelectChanged.Invoke(selectedIndex);
		}
	}
	
	public void SelectItem(GridItem item)
	{
		SelectItem( ItemIndexOf(item) );
	}

	public void DeselectItem(int itemIndex)
	{
		if(itemIndex >= 0 && itemIndex < _dataCollection.Count)
		{
			if(ItemInSelection(_dataCollection[itemIndex]) == false)
			{
				return;
			}
			List<int> indices = new List<int>(_selectedIndices);
			// Removes by value, not by position.
			indices.Remove( itemIndex );
			_selectedIndices = indices.ToArray();
			UpdateSelection();
			onSelectChanged.Invoke(selectedIndex);
		}
	}

	public void DeselectItem(GridItem item)
	{
		DeselectItem( ItemIndexOf(item) );
	}
	
	/// <summary>
	/// An unknown item gives -1, which never appears in the selection, so the result is false.
	/// </summary>
	public bool ItemInSelection(GridItem item)
	{
		return (new List<int>(_selectedIndices)).IndexOf( ItemIndexOf(item) )!= -1;
	}
	
	/// <summary>
	/// Clamps the index, so an empty list or a negative index scrolls to item 0. The offset is set
	/// at once, so the next Update builds the right views, and the normalized position is pushed
	/// into the ScrollRect in the same Update.
	/// </summary>
	public void  ScrollTo(int itemIndex)
	{
		itemIndex = Mathf.Max(0, Mathf.Min(itemCount-1,itemIndex));
		
		Vector2 position = Vector2.zero;
		Vector2 itempos = Vector2.zero;
		
		if(IsVertialLayout())
		{
			if(m_UseMeasuredItemSize)
			{
				for(int i = 0; i < itemIndex ;i++)
				{
					itempos.y += itemsMeasuredSize[i].y + m_spacing.y;
				}
			}else
			{
				// Example: pitch 52 and index 10 give 520; content 1000 and viewport 200 then give
				// 1 - 520/800 = 0.35.
				itempos.y = itemIndex * (m_itemSize.y + m_spacing.y);
			}
			// When the content is no taller than the viewport, there is nothing to scroll: the top.
			position.y = contentSize.y > viewportSize.y ? 1 - (itempos.y)/(contentSize.y - viewportSize.y) : 1;
			position.y = Mathf.Max(0,Mathf.Min(1,position.y));
		}else if(IsHorizontalLayout())
		{
			// When the content is no wider than the viewport, there is nothing to scroll: the left.
			position.x = contentSize.x > viewportSize.x ? itemIndex * (m_itemSize.x + m_spacing.x)/(contentSize.x - viewportSize.x) : 0;
			position.x = Mathf.Max(0,Mathf.Min(1,position.x));
		}else if(IsGridLayout())
		{
			// Column and row times the pitch give the item's top-left, converted per axis as in
			// the list branches.
			int[] layoutIndex = ItemLayoutIndexOf(itemIndex);
			// An axis where the content is no larger than the viewport stays at the left or the top.
			position.x = contentSize.x > viewportSize.x ? layoutIndex[0] * (m_itemSize.x + m_spacing.x)/(contentSize.x - viewportSize.x) : 0;
			position.y = contentSize.y > viewportSize.y ? 1 - layoutIndex[1]* (m_itemSize.y + m_spacing.y)/(contentSize.y - viewportSize.y) : 1;
			position.x = Mathf.Max(0,Mathf.Min(1,position.x));
			position.y = Mathf.Max(0,Mathf.Min(1,position.y));
		}
		normalizedPosition = new Vector2( position.x, position.y);
		SetScrollPostion(normalizedPosition);
		requestUpdateItems = true;
		requestPositionScroll = true;
	}

	public void ScrollTo(GridItem item)
	{
		ScrollTo(ItemIndexOf(item));
	}

	GridItem GenerateGridItem( string caption, Sprite icon = null, string desc = null, bool interactable = true, object args = null)
	{
		// The owner link is what lets the item's itemIndex, selected and gameObject members look
		// themselves up.
		return new GridItem(){
			owner = this,
			caption = caption,
			icon = icon,
			desc = desc,
			interactable = interactable,
			args = args
		};
	}

	public GridItem GetItem(int itemIndex)
	{
		return _dataCollection[itemIndex];
	}
	
	/// <summary>
	/// The next UpdateItems sees the change through the live indices of the items it built last.
	/// </summary>
	public GridItem AddItem(string caption, Sprite icon = null, string desc = null, bool interactable = true, object args = null)
	{
		GridItem item = GenerateGridItem(caption, icon, desc, interactable, args);
		_dataCollection.Add(item);
		return item;
	}

	/// <summary>
	/// Insert throws when index is negative or above itemCount; otherwise the change handler shifts
	/// selection and measured sizes.
	/// </summary>
	public  GridItem AddItem(int index, string caption, Sprite icon = null, string desc = null, bool interactable = true, object args = null)
	{
		GridItem item = GenerateGridItem(caption, icon, desc, interactable, args );
		_dataCollection.Insert(index, item);
		return item;
	}

	 public void RemoveItem(GridItem item)
	{
		_dataCollection.Remove(item);
	}

	 public void RemoveItem(int index)
	{
		_dataCollection.RemoveAt(index);
	}
	 
	/// <summary>
	/// Linear search by reference, since GridItem keeps default equality; it returns -1 for items
	/// not in this view.
	/// </summary>
	public int ItemIndexOf(GridItem item)
	{
		return _dataCollection.IndexOf(item);
	}

	public int itemCount {
		get{ return _dataCollection.Count; }
	}

	/// <summary>
	/// Returns {col, row}, or {-1, -1} for an out-of-range index. In the grid branches, the
	/// remainder is the place within a line and the quotient counts lines.
	/// </summary>
	public int[] ItemLayoutIndexOf(int itemIndex)
	{
		if(itemIndex < 0 || itemIndex > itemCount-1)
		{
			return new int[]{-1,-1};
		}
		int row;
		int col;
		if(IsHorizontalLayout())
		{
			row = 0;
			col = itemIndex;
		}else if(IsGridLayout())
		{
			// Example: 3 fixed rows and index 7 give row 7 % 3 = 1 and column floor(7/3) = 2.
			if(GetGridStartAxis() == GridLayoutGroup.Axis.Vertical)
			{
				row = itemIndex % layoutVertical;
				col = Mathf.FloorToInt( itemIndex / (float)layoutVertical);
			}else
			{
				row = Mathf.FloorToInt( itemIndex / (float)layoutHorizontal);
				col = itemIndex % layoutHorizontal;
			}
		}else
		{
			row = itemIndex;
			col = 0;
		}
		return new int[]{col, row};
	}
	
	public int[] ItemLayoutIndexOf(GridItem item)
	{
		return ItemLayoutIndexOf( ItemIndexOf(item) );
	}

	public AY_GridItemViewBase ItemToView(GridItem item)
	{
		if(inViewItemObjectDict.ContainsKey(item))
		{
			return inViewItemObjectDict[item];
		}
		return null;
	}

	/// <summary>
	/// Builds, registers and wires a view for one index, parented to ItemPanel so the LayoutGroup
	/// places it. An index out of range returns null.
	/// </summary>
	AY_GridItemViewBase CreateItemView( int itemIndex)
	{
		if(itemIndex < 0 || itemIndex > _dataCollection.Count -1)
		{
			return null;
		}
		GameObject obj;
		if(m_itemPrefab)
		{
			obj = GameObject.Instantiate(m_itemPrefab);
			AY_GameObjectUtils.SetParentAndAlign(obj, itemPanel.gameObject);
			obj.name = m_itemPrefab.name + "_" + _dataCollection[itemIndex].caption;
		}else
		{
			obj = CreateDefaultItemView(itemPanel.gameObject);
			obj.name = "DefaultItem_" + _dataCollection[itemIndex].caption;
		}
		// A LayoutElement is added only when no ILayoutElement is present, and an Image or Text
		// already counts as one.
		UnityEngine.UI.ILayoutElement layoutElement = obj.GetComponent<UnityEngine.UI.ILayoutElement>() ;
		if(layoutElement == null)
		{
			layoutElement = obj.AddComponent<LayoutElement>() ;
			(layoutElement as LayoutElement).minWidth = m_itemSize.x;
			(layoutElement as LayoutElement).minHeight = m_itemSize.y;
		}
		GridItem curItem = _dataCollection[itemIndex];
		AY_GridItemViewBase itemView = obj.GetComponent<AY_GridItemViewBase>();
		if(itemView == null )
		{
			itemView = obj.AddComponent<AY_GridItemViewDflt>();
		}
		inViewItemObjectDict[curItem] = itemView;
		itemView.onPointerClick.AddListener(ItemPointerClickHandler);
		itemView.onPointerDown.AddListener(ItemPointerDownHandler);
		itemView.onPointerEnter.AddListener(ItemPointerEnterHandler);
		itemView.onPointerExit.AddListener(ItemPointerExitHandler);
		
		// onItemCommit listeners run before the view's OnCommitData, which SendMessage reaches
		// even though it is protected; at that point the view has not stored its data yet.
		onItemCommit.Invoke(curItem);
		obj.SendMessage(itemCommitDataMethodName, curItem);
		
		return itemView;
	}
	
	/// <summary>
	/// Every built view gets exactly one of the two messages on each call; views without a receiver
	/// are skipped silently.
	/// </summary>
	void UpdateSelection()
	{
		var indices = new List<int>(_selectedIndices);
		foreach( var item  in inViewItemObjectDict )
		{
			if( indices.IndexOf(item.Key.itemIndex) != -1)
			{
				item.Value.SendMessage(itemSelectMethodName, SendMessageOptions.DontRequireReceiver);
			}else
			{
				item.Value.SendMessage(itemDeselectMethodName, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	void UpdateItems()
	{
		CalcInViewItems();
	
		// _oldInViewItems holds the GridItem objects built last, and itemIndex is looked up live.
		// After an insert or remove, they report shifted indices, so this comparison fails and
		// forces a rebuild even when the visible index range is unchanged.
		if(EqualsItems(_inViewItemIndices, _oldInViewItems) == false)
		{
			float startTime = Time.realtimeSinceStartup;
			
			int i, len;
			List<int> appendItemIndices = new List<int>(); 
			List<GridItem> removedItems = new List<GridItem>();
			// Keys are collected first because the dictionary cannot be changed while it is being
			// enumerated.
			foreach( var iter in inViewItemObjectDict)
			{
				if( _inViewItemIndices.IndexOf(iter.Key.itemIndex) < 0)
				{//not in view list
					removedItems.Add(iter.Key);
				}
			}
			//remove old item view
			foreach( GridItem item in removedItems )
			{
				AY_GridItemViewBase itemView = inViewItemObjectDict[item];
				itemView.onPointerClick.RemoveListener(ItemPointerClickHandler);
				itemView.onPointerDown.RemoveListener(ItemPointerDownHandler);
				itemView.onPointerEnter.RemoveListener(ItemPointerEnterHandler);
				itemView.onPointerExit.RemoveListener(ItemPointerExitHandler);
				// Deactivating removes the view from layout at once, since Destroy takes effect
				// only at the end of the frame; listeners hear about the removal while the object
				// still exists.
				itemView.gameObject.SetActive(false);
				onItemRemoveFromView.Invoke(item);
				GameObject.DestroyObject( inViewItemObjectDict[item].gameObject, 0 );
				inViewItemObjectDict.Remove(item );
			}
			
			//add new item view
			len = _inViewItemIndices.Count ;
			for(i=0; i<len; i++)
			{
				if( ItemToView( _dataCollection[_inViewItemIndices[i]] ) == null)
				{
					appendItemIndices.Add( _inViewItemIndices[i] );
				}
			}
			len = appendItemIndices.Count;
			for(i=0; i<len; i++ )
			{	
				AY_GridItemViewBase itemView = CreateItemView( appendItemIndices[i] );
				if(m_AnimParam.autoItemEnterAnim == true)
				{
					AddToEnterAnimQueue( itemView );
				}
			}
			
			//reorder itemview's sibling index
			len = _inViewItemIndices.Count ;
			// LayoutGroups place children in sibling order, so children are reordered to match
			// index order even when new views were appended at the end.
			for(i=0; i<len; i++)
			{
				AY_GridItemViewBase itemView = ItemToView( _dataCollection[_inViewItemIndices[i]] );
				itemView.transform.SetSiblingIndex( i );
			}
			
			string msg = "update in view items:" ;
			msg += " remove " + removedItems.Count + ",";
			msg += " add " + appendItemIndices.Count + ",";
			msg += " time:" + (Time.realtimeSinceStartup - startTime).ToString();

			//postion item panel
			float x, y;
			// Panel offsets use only the pitch, because the LayoutGroup inside the panel adds the
			// padding itself, just as CalcInViewItems starts at the padding. Example: first index
			// 3 with pitch 170 gives x = 510.
			int firstItemIndex = _inViewItemIndices.Count > 0 ? _inViewItemIndices[0] : 0;
			if(IsHorizontalLayout())
			{
				x = firstItemIndex == 0 ? 0 : firstItemIndex*(m_itemSize.x + m_spacing.x);
				itemPanel.anchoredPosition = new Vector2(x, 0);
			}else if(IsGridLayout())
			{
				if(GetGridStartAxis() == GridLayoutGroup.Axis.Vertical)
				{
					// Integer division gives the first item's column: index 3 with 3 rows is
					// column 1, so x = 170.
					x = firstItemIndex == 0 ? 0 : (firstItemIndex/layoutVertical)*(m_itemSize.x + m_spacing.x);
					itemPanel.anchoredPosition = new Vector2( x, 0);
				}else
				{
					y = firstItemIndex == 0 ? 0 : (firstItemIndex / layoutHorizontal)*(m_itemSize.y + m_spacing.y);
					itemPanel.anchoredPosition = new Vector2( 0, -y);
				}
			}else
			{
				y = 0;
				if(firstItemIndex > 0)
				{
					if(m_UseMeasuredItemSize){
						for(i = 0; i < firstItemIndex ;i++)
						{
							y += itemsMeasuredSize[i].y + m_spacing.y ;
						}
					}else{//typical item size
						y = firstItemIndex*(m_itemSize.y + m_spacing.y) ;
					}
				}
				itemPanel.anchoredPosition = new Vector2(0, -y);
			}
			
			UpdateSelection();

			// Update checks this flag after UpdateItems, so the panel is resized in the same
			// frame.
			requestResizeContent = true; 
			CaptureOldInViewItem();
		}
	}



	/// <summary>
	/// Before Init this only stores the value; InitView applies it.
	/// </summary>
	public bool scrollEnabled{
		get{
			return m_ScrollEnabled;
		}
		set{
			if(m_ScrollEnabled != value)
			{
				m_ScrollEnabled = value;
				SetScrollRectEnabled();
			}
		}
	}
	
	public float alpha{
		get{  
			return _alpha;
		}
		set{
			if(_alpha != value)
			{
				_alpha = value;
				canvasGroup.alpha = value;
			}
		}
	}
	
	/// <summary>
	/// Fetches or adds the CanvasGroup on first use and caches it.
	/// </summary>
	virtual protected CanvasGroup canvasGroup{
		get{
			if(_canvasGroup == null)
			{
				_canvasGroup = GetComponent<CanvasGroup>();
			}
			if(_canvasGroup == null)
			{
				_canvasGroup = gameObject.AddComponent<CanvasGroup>();
			}
			return _canvasGroup;
		}
	}
	
	/// <summary>
	/// With multiple selection a press toggles the item. In single selection it always selects, and
	/// pressing the selected item again changes nothing.
	/// </summary>
	void ItemPointerDownHandler(PointerEventData evtData, GridItem item)
	{
		if(allowSelectOnPointerDown)
		{
			if(allowMultipleSelection)
			{
				if(ItemInSelection(item))
				{
					DeselectItem(item);
				}else
				{
					SelectItem(item);
				}
				return ;
			}
			SelectItem(item);
		}
	}
	
	void ItemPointerClickHandler(PointerEventData evtData, GridItem item)
	{
		onItemPointerClick.Invoke(item);
	}
	
	void ItemPointerEnterHandler(PointerEventData evtData, GridItem item)
	{
		onItemPointerEnter.Invoke(item);
	}
	
	void ItemPointerExitHandler(PointerEventData evtData, GridItem item)
	{
		onItemPointerExit.Invoke(item);
	}
	
	/// <summary>
	/// The order matters: views built here are queued for animation and scheduled in the same
	/// frame, the resize picks up the flag UpdateItems sets, and the scroll move waits until a
	/// ScrollRect exists.
	/// </summary>
	void Update()
	{
		if(requestUpdateItems )
		{
			requestUpdateItems = false;
			UpdateItems();
		}

		UpdateItemsAnim();
		
		if( requestResizeContent)
		{
			requestResizeContent = false;
			ResizeContent();
		}
		
		if(requestPositionScroll && scrollRect != null)
		{
			requestPositionScroll = false;
			scrollRect.normalizedPosition = normalizedPosition;
		}
		activeTime += Time.deltaTime;
	}

	/// <summary>
	/// Runs the rebuild and the resize synchronously and clears their flags; a pending scroll
	/// position is still left for Update.
	/// </summary>
	public void UpdateNow()
	{
		requestResizeContent = false;
		requestUpdateItems = false;
		UpdateItems();
		ResizeContent();
	}

	public static void InitBackground(GameObject obj)
	{
		var bk = new UnityEngine.UI.DefaultControls.Resources();
		var image = obj.AddComponent<Image>();
		image.sprite = bk.background;
		image.type = Image.Type.Sliced;
	}

	static void AddViewportMask(GameObject viewportObj)
	{
		viewportObj.AddComponent<RectMask2D>();
	}


	/// <summary>
	/// The viewport stretches over the parent with a top-left pivot. Content is anchored and
	/// pivoted at the top-left, so a larger sizeDelta extends it right and down, which matches the
	/// normalized y of 1 at the top. The names are the ones InitView looks up.
	/// </summary>
	public static void InitDefaultView(GameObject parent, bool addScrollRect = true)
	{
		GameObject viewportObj = AY_GameObjectUtils.CreateUIObject("Viewport", parent);
		GameObject contentObj = AY_GameObjectUtils.CreateUIObject("Content", viewportObj);
		
		RectTransform viewportRT = viewportObj.GetComponent<RectTransform>();
		viewportRT.anchorMin = Vector2.zero;
		viewportRT.anchorMax = Vector2.one;
		viewportRT.sizeDelta = Vector2.zero;
		viewportRT.pivot = Vector2.up;
		
		RectTransform contentRT = contentObj.GetComponent<RectTransform>();
		contentRT.anchorMin = Vector2.up;
		contentRT.anchorMax = Vector2.up;
		contentRT.sizeDelta = viewportRT.sizeDelta;
		contentRT.pivot = Vector2.up;

		AddViewportMask(viewportObj);
		
		if(addScrollRect)
		{
			ScrollRect scrollRect  = parent.AddComponent<ScrollRect>();
			scrollRect.content = contentRT;
			scrollRect.viewport = viewportRT;
			
			scrollRect.horizontalScrollbarSpacing = 0;
			scrollRect.verticalScrollbarSpacing = 0;
		}
	}
	
	
	/// <summary>
	/// Both variants use the names InitView searches for. The horizontal bar runs along the bottom
	/// edge and the vertical one along the right edge, bottom to top, each 16 units thick.
	/// </summary>
	public static GameObject CreateDefaultScrollBar(GameObject parent, bool vertical = false )
	{
		var res = new UnityEngine.UI.DefaultControls.Resources();
		res.standard = SYVORIXAssets.GetRoundRect(8, SYVORIXAssets.SpriteEffect.None);
		res.background = SYVORIXAssets.GetRoundRect(8, SYVORIXAssets.SpriteEffect.None);

		GameObject scrollbarObj;
		RectTransform scrollbarRect;
		if(vertical == false)
		{
			scrollbarObj = UnityEngine.UI.DefaultControls.CreateScrollbar( res );
			scrollbarObj.name = "Scrollbar Horizontal";
			AY_GameObjectUtils.SetParentAndAlign(scrollbarObj, parent);
			scrollbarRect = scrollbarObj.GetComponent<RectTransform>();
			scrollbarRect.anchorMin = Vector2.zero;
			scrollbarRect.anchorMax = Vector2.right;
			scrollbarRect.pivot = Vector2.zero;
			scrollbarRect.sizeDelta = new Vector2(0, 16);
			scrollbarRect.GetComponent<Image>().color = new Color(0.8f, 0.8f, 0.8f, 0.15f);
			
			scrollbarRect.Find("Sliding Area").GetComponent<RectTransform>().sizeDelta = new Vector2(-16, -16);
			scrollbarRect.Find("Sliding Area/Handle").GetComponent<RectTransform>().sizeDelta = new Vector2(16, 16);
			scrollbarRect.Find("Sliding Area/Handle").GetComponent<Image>().color = new Color(255, 255, 255, 0.5f);
		}else
		{
			scrollbarObj = UnityEngine.UI.DefaultControls.CreateScrollbar( res );
			scrollbarObj.name = "Scrollbar Vertical";
			AY_GameObjectUtils.SetParentAndAlign(scrollbarObj, parent);
			scrollbarObj.GetComponent<Scrollbar>().SetDirection(Scrollbar.Direction.BottomToTop, true);
			scrollbarRect = scrollbarObj.GetComponent<RectTransform>();
			scrollbarRect.anchorMin = Vector2.right;
			scrollbarRect.anchorMax = Vector2.one;
			scrollbarRect.pivot = Vector2.one;
			scrollbarRect.sizeDelta = new Vector2(16, 0);
			scrollbarRect.GetComponent<Image>().color = new Color(0.8f, 0.8f, 0.8f, 0.15f);
			scrollbarRect.Find("Sliding Area").GetComponent<RectTransform>().sizeDelta = new Vector2(-16, -16);
			scrollbarRect.Find("Sliding Area/Handle").GetComponent<RectTransform>().sizeDelta = new Vector2(16, 16);
			scrollbarRect.Find("Sliding Area/Handle").GetComponent<UnityEngine.UI.Image>().color =  new Color(255, 255, 255, 0.5f);
		}
		return scrollbarObj;
	}

	/// <summary>
	/// Queued in index order, so earlier items get the shorter stagger delays.
	/// </summary>
	public void PlayItemsEnterAnim()
	{
		if(_inViewItemIndices.Count < 1)
		{
			return;
		}
		for(int i=0; i< _inViewItemIndices.Count; i++)
		{
			AY_GridItemViewBase itemView = ItemToView( GetItem( _inViewItemIndices[i] ) );
			if(itemView != null)
			{
				AddToEnterAnimQueue( itemView );
			}
		}
	}
	
	/// <summary>
	/// Queued from the last item back, so the last item leaves first. The exit tweens only animate;
	/// the views stay built.
	/// </summary>
	public void PlayItemsExitAnim()
	{
		if(_inViewItemIndices.Count < 1)
		{
			return;
		}

		for(int i= _inViewItemIndices.Count -1; i>=0; i--)
		{
			AY_GridItemViewBase itemView = ItemToView( GetItem( _inViewItemIndices[i] ) );
			if(itemView != null)
			{
				AddToExitAnimQueue( itemView );
			}
		}
	}

	#region animation

	/// <summary>
	/// queue gathers views requested since the last scheduling pass; waittingQueue holds views
	/// whose delayed tween has not started; lastEnterDelay and lastUpdateTime let a new batch
	/// continue the stagger of one still pending.
	/// </summary>
	public class ItemAnimInfo{
		public float lastEnterDelay;
		public float lastUpdateTime;
		public List<AY_GridItemViewBase> queue = new List<AY_GridItemViewBase>();
		public List<AY_GridItemViewBase> waittingQueue = new List<AY_GridItemViewBase>();
	}

	ItemAnimInfo enterItemAnimInfo = new ItemAnimInfo();
	ItemAnimInfo exitItemAnimInfo = new ItemAnimInfo();
	
	/// <summary>
	/// The enter tweens end at full scale and opacity, undoing the 0.85 scale and zero alpha that
	/// AddToEnterAnimQueue applies.
	/// </summary>
	Hashtable enterScaleArgs = AY_Tween.Hash("time", 0.3f,
	                                         "x", 1f, "y", 1f,
	                                         "easetype",AY_Tween.EaseType.easeOutBack);
	
	Hashtable enterAlphaArgs = AY_Tween.Hash("time", 0.3f,
	                                         "alpha", 1f,
	                                         "easetype",AY_Tween.EaseType.easeOutSine);
	
	Hashtable exitScaleArgs = AY_Tween.Hash("time", 0.2f,
	                                        "x", 0.85f, "y", 0.85f,
	                                        "easetype",AY_Tween.EaseType.easeInSine);
	
	Hashtable exitMoveArgs = AY_Tween.Hash("time", 0.2f,
	                                       "y", 100,
	                                       "islocal",true,
	                                       "easetype",AY_Tween.EaseType.easeInSine);
	
	Hashtable exitAlphaArgs = AY_Tween.Hash("time", 0.2f,
	                                        "alpha", 0f,
	                                        "easetype",AY_Tween.EaseType.easeInSine );

	public bool autoItemEnterAnim{
		get{ return m_AnimParam.autoItemEnterAnim; }
		set{ m_AnimParam.autoItemEnterAnim = value; }
	}
	float easeOutSine ( float start , float end , float value )
	{
		end -= start;
		return end * Mathf.Sin( value * ( Mathf.PI * 0.5f ) ) + start; 
	}
	
	/// <summary>
	/// Starts slow and ends fast: start 0, end 0.4 and value 0.5 give 0.4 - 0.4*cos(pi/4), which is
	/// about 0.117.
	/// </summary>
	float easeInSine ( float start , float end , float value ){
		end -= start;
		return -end * Mathf.Cos( value * ( Mathf.PI * 0.5f ) ) + end + start;
	}


	/// <summary>
	/// Sets the start state immediately so a new view does not show at full size before its delayed
	/// tween begins. The view needs at least one child, because GetAnimGameObject returns the first
	/// child.
	/// </summary>
	void AddToEnterAnimQueue(AY_GridItemViewBase itemView )
	{
		if(enterItemAnimInfo.queue.IndexOf(itemView) < 0)
		{
			enterItemAnimInfo.queue.Add( itemView );
			
			GameObject itemAnimPanel = itemView.GetAnimGameObject();
			itemAnimPanel.transform.localScale = new Vector3(0.85f, 0.85f, 1);
			if(itemAnimPanel.GetComponent<CanvasGroup>() == null )
			{
				itemAnimPanel.AddComponent<CanvasGroup>();
			}
			itemAnimPanel.GetComponent<CanvasGroup>().alpha = 0f;
		}
	}

	void AddToExitAnimQueue(AY_GridItemViewBase itemView )
	{
		if(exitItemAnimInfo.queue.IndexOf(itemView) < 0)
		{
			exitItemAnimInfo.queue.Add( itemView );
		}
	}

	/// <summary>
	/// After the delay, the tween starts only if the view is still waiting; the null check uses
	/// Unity's destroyed-object test, so views removed meanwhile are skipped.
	/// </summary>
	IEnumerator DoItemEnterTween(AY_GridItemViewBase itemView, float delay)
	{
		yield return new WaitForSeconds(delay);

		if(enterItemAnimInfo.waittingQueue.IndexOf(itemView) > -1)
		{
			if(itemView != null)
			{
				GameObject itemAnimPanel = itemView.GetAnimGameObject();
				
				AY_Tween.ScaleTo(itemAnimPanel, enterScaleArgs);
				AY_Tween.UGUIFadeTo(itemAnimPanel, enterAlphaArgs);
			}
			enterItemAnimInfo.waittingQueue.Remove(itemView);
		}
	}

	IEnumerator DoItemExitTween(AY_GridItemViewBase itemView, float delay)
	{
		yield return new WaitForSeconds(delay);

		if(exitItemAnimInfo.waittingQueue.IndexOf(itemView) > -1)
		{
			if(itemView != null)
			{
				GameObject itemAnimPanel = itemView.GetAnimGameObject();
				
				AY_Tween.ScaleTo(itemAnimPanel, exitScaleArgs);
				AY_Tween.MoveTo(itemAnimPanel, exitMoveArgs);
				AY_Tween.UGUIFadeTo(itemAnimPanel, exitAlphaArgs);
			}
			exitItemAnimInfo.waittingQueue.Remove(itemView);
		}
	}

	/// <summary>
	/// The enter queue has priority, so exits are scheduled only once no enters are queued. Delays
	/// spread over 0.04 s per item along an ease-in curve: 5 items give roughly 0, 0.015, 0.059,
	/// 0.123 and 0.2 s. If tweens are still waiting, each delay is pushed past the previous batch's
	/// last delay, less the time elapsed since.
	/// </summary>
	void UpdateItemsAnim()
	{
		ItemAnimInfo animInfo = null;
		if(enterItemAnimInfo.queue.Count > 0)
		{
			animInfo = enterItemAnimInfo;
		}else if(exitItemAnimInfo.queue.Count > 0)
		{
			animInfo = exitItemAnimInfo;
		}

		if(animInfo != null)
		{
			float totalTime = animInfo.queue.Count * 0.04f;
			float percent;
			bool addState = animInfo.waittingQueue.Count < 1;
			float lastDelay = animInfo.lastEnterDelay;
			for(int i=0; i<animInfo.queue.Count; i++)
			{	
				// A single item gets percent 0 and no delay, which also avoids dividing by zero.
				percent =  animInfo.queue.Count > 1 ? i/(animInfo.queue.Count-1f) : 0;
				if(addState)
				{
					animInfo.lastEnterDelay = easeInSine(0, totalTime, percent);
				}else{
					animInfo.lastEnterDelay = lastDelay - (activeTime - animInfo.lastUpdateTime) + easeInSine( 0, totalTime, percent);
				}
				animInfo.waittingQueue.Add( animInfo.queue[i] );
				if(enterItemAnimInfo.queue.Count > 0)
				{
					StartCoroutine( DoItemEnterTween( animInfo.queue[i], animInfo.lastEnterDelay ) );
				}else if(exitItemAnimInfo.queue.Count > 0)
				{
					StartCoroutine( DoItemExitTween( animInfo.queue[i], animInfo.lastEnterDelay ) );
				}
			}

			animInfo.lastUpdateTime = activeTime;
			animInfo.queue.Clear();
		}
	}
	#endregion

	public delegate void PropertyChanged(string key, object newValue, object oldValue);

	/// <summary>
	/// Data record for one entry. Its index, row, column, selection state and view are looked up
	/// live from the owner, and property changes go to the bound view.
	/// </summary>
	public class GridItem
	{
		public AY_GridView owner;
		string _caption;
		string _desc;
		Sprite _icon;
		object _args;
		bool _interactable = true;

		public event PropertyChanged OnPropertyChanged;

		public string caption{
			get{ return _caption; }
			set{
				if(_caption != value)
				{
					string oldValue = _caption;
					_caption = value;
					// Fires only when the value actually changes, passing the key, then the new
					// value, then the old one; args compares by reference.
					if(OnPropertyChanged != null)
					{
						OnPropertyChanged("caption", value, oldValue);
					}
				}
			}
		}

		public string desc{
			get{ return _desc; }
			set{
				if(_desc != value)
				{
					string oldValue = _desc;
					_desc = value;
					if(OnPropertyChanged != null)
					{
						OnPropertyChanged("desc", value, oldValue);
					}
				}
			}
		}

		public Sprite icon{
			get{ return _icon; }
			set{
				if(_icon != value)
				{
					Sprite oldValue = _icon;
					_icon = value;
					if(OnPropertyChanged != null)
					{
						OnPropertyChanged("icon", value, oldValue);
					}
				}
			}
		}

		public object args{
			get{ return _args; }
			set{
				if(_args != value)
				{
					object oldValue = _args;
					_args = value;
					if(OnPropertyChanged != null)
					{
						OnPropertyChanged("args", value, oldValue);
					}
				}
			}
		}

		public bool interactable{
			get{ return _interactable; }
			set{
				if(_interactable != value)
				{
					bool oldValue = _interactable;
					_interactable = value;
					if(OnPropertyChanged != null)
					{
						OnPropertyChanged("interactable", value, oldValue);
					}
				}
			}
		}

		public int itemIndex{
			// Each read is a linear search in the owner, and the result is -1 after the item is
			// removed.
			get{ return owner != null ? owner.ItemIndexOf(this) : -1; }
		}

		public int rowIndex{
			get{ return owner != null ? owner.ItemLayoutIndexOf(this)[1] : -1; }
		}

		public int colIndex{
			get{ return owner != null ? owner.ItemLayoutIndexOf(this)[0] : -1; }
		}

		public bool selected{
			get{ return owner != null ? owner.ItemInSelection(this) : false; }
		}

		/// <summary>
		/// Null unless the item's view is currently built.
		/// </summary>
		public GameObject gameObject{
			get{
				AY_GridItemViewBase itemView = null;
				if(owner != null)
				{
					itemView = owner.ItemToView(this);
				}
				return itemView != null ? itemView.gameObject : null;
			}
		}

		public override string ToString()
		{
			return string.Format("{{itemIndex:{0}, caption:{1}, interactable:{2}}}", itemIndex, caption, interactable);
		}
	}

	public class AnimParam
	{
		public bool autoItemEnterAnim = true;
	}

	/// <summary>
	/// Base view: forwards pointer events together with its bound item and tracks that item's
	/// property changes. Subclasses override OnCommitData, OnDataPropertyChanged, MeasureSize and
	/// GetAnimGameObject.
	/// </summary>
	public class AY_GridItemViewBase : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler, IEventSystemHandler
	{
		public class GridItemPointerEvent:UnityEvent<PointerEventData, GridItem>{}

		CanvasGroup _canvasGroup;
		GridItem _data;

		public GridItemPointerEvent onPointerClick = new GridItemPointerEvent();
		public GridItemPointerEvent onPointerEnter = new GridItemPointerEvent();
		public GridItemPointerEvent onPointerExit = new GridItemPointerEvent();
		public GridItemPointerEvent onPointerDown = new GridItemPointerEvent();

		float _alpha = 1f;
		bool _interactable = true;

		public float alpha{
			get{
				return _alpha;
			}
			set{
				if(_alpha != value)
				{
					_alpha = value;
					canvasGroup.alpha = value;
				}
			}
		}

		virtual protected CanvasGroup canvasGroup{
			get{
				if(_canvasGroup == null)
				{
					_canvasGroup = GetComponent<CanvasGroup>();
				}
				if(_canvasGroup == null)
				{
					_canvasGroup = gameObject.AddComponent<CanvasGroup>();
				}
				return _canvasGroup;
			}
		}

		virtual protected void OnDataPropertyChanged(string key, object newValue, object oldValue)
		{
		}

		public GridItem data{
			get{ return _data; }
		}

		/// <summary>
		/// Unsubscribes from the previous item before subscribing to the new one, so a view bound
		/// again does not keep receiving the old item's changes.
		/// </summary>
		virtual protected void OnCommitData(GridItem item)
		{
			if(_data != null)
			{
				_data.OnPropertyChanged -= OnDataPropertyChanged;
			}
			_data = item;
			if(_data != null)
			{
				_data.OnPropertyChanged += OnDataPropertyChanged;
			}
		}

		virtual protected float noninteractableAlpha{
			get{ return 0.5f; }
		}

		/// <summary>
		/// Non-interactable views stop blocking raycasts, so they get no pointer events and cannot
		/// be selected by pressing, and they are dimmed to noninteractableAlpha.
		/// </summary>
		public bool interactable{
			get{ return _interactable; }
			set{
				_interactable = value;
				if(value)
				{
					canvasGroup.interactable = true;
					canvasGroup.blocksRaycasts = true;
					alpha = 1f;
				}else
				{
					canvasGroup.interactable = false;
					canvasGroup.blocksRaycasts = false;
					alpha = noninteractableAlpha;
				}
			}
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			onPointerClick.Invoke(eventData, _data);
		}

		public void OnPointerEnter(PointerEventData eventData)
		{
			onPointerEnter.Invoke(eventData, _data);
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			onPointerExit.Invoke(eventData, _data);
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			onPointerDown.Invoke(eventData, _data);
		}

		/// <summary>
		/// With m_UseMeasuredItemSize, subclasses must return real heights here; the base returns
		/// zero, so every item would measure zero high.
		/// </summary>
		public virtual Vector2 MeasureSize(GridItem item)
		{
			return Vector2.zero;
		}

		public virtual GameObject GetAnimGameObject()
		{
			return transform.childCount > 0 ? transform.GetChild(0).gameObject : null;
		}
	}

}//class end

}//namespace end
