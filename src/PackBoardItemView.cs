/*
 * A board cell in an outer grid that holds its own nested AY_GridView of packs and is its own
 * layout element, so the outer layout sizes it from measured content. OnCommitData shows either a
 * "coming soon" image or the title and inner grid, then marks the cached size stale for
 * GetMeasuredSize. Inner grid clicks go to the parent PackWithBoardScreen with the board index and
 * pack index.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;
using SYVORIX.UIFrame;
using SYVORIX;
using static SYVORIX.AY_GridView;

public class PackBoardItemView: AY_GridItemViewBase, ILayoutElement, ILayoutIgnorer
{

    [SerializeField]
    private AY_GridView m_GridView;
    [SerializeField]
    private Text m_TitleText;
    [SerializeField]
    private Sprite m_ComingSprite;
    private PackWithBoardScreen _packScreen;
    [SerializeField]
    private Vector2 m_ShadowSize = Vector2.zero;
    [SerializeField]
    private Vector2 m_TitleSize = Vector2.zero;

    void Start()
    {
        m_GridView.Init();
        SetDirty();
        m_GridView.onItemPointerClick.AddListener(OnGridItemClick);
    }

    /// <summary>
    /// The caption check ignores case. A normal board's height is the inner grid's vertical padding
    /// plus n rows minus one spacing, plus shadow and title heights; padding 10+10, 3 packs, item
    /// height 100 and spacing 20 give 20 + 3×120 − 20 = 360 before those two. Width is always 960.
    /// </summary>
    public override Vector2 MeasureSize(GridItem item)
    {
        if (item.caption.ToLower() == "coming soon")
        {
            return new Vector2(960f, m_ComingSprite.rect.height);
        }
        float h = m_GridView.padding.top + m_GridView.padding.bottom;
        Hashtable[] args = item.args as Hashtable[];
        if (args != null && args.Length > 0) {
            h += args.Length * (m_GridView.itemSize.y + m_GridView.spacing.y) - m_GridView.spacing.y;
        }
        return new Vector2(960f, m_ShadowSize.y + m_TitleSize.y + h);
    }

    protected override void OnCommitData(GridItem item)
    {
        base.OnCommitData(item);

        if (item.caption.ToLower() == "coming soon")
        {
            // Hides every child of the first child except the one named "GridView", then adds an
            // Image showing m_ComingSprite at native size.
            Transform parentTrans = transform.GetChild(0);
            {
                Transform childTrans;
                for (int i = 0; i < parentTrans.childCount; ++i)
                {
                    childTrans = parentTrans.GetChild(i);
                    if (childTrans.name != "GridView")
                        childTrans.gameObject.SetActive(false);
                }
            }

            GameObject comingObj = new GameObject("Coming soon");
            comingObj.transform.SetParent(parentTrans);
            comingObj.transform.localScale = Vector3.one;
            comingObj.transform.localPosition = Vector3.zero;

            Image comingImage = comingObj.AddComponent<Image>();
            comingImage.sprite = m_ComingSprite;
            comingImage.SetNativeSize();
        }
        else
        {
            m_TitleText.text = item.caption;

            Color col = m_TitleText.color;
            col.a = item.interactable ? 1 : 0.25f;
            m_TitleText.color = col;

            // args must be a Hashtable[] whose entries hold "packInfo", "icon", a bool
            // "interactable" and "process"; each entry becomes one inner grid item, and its table
            // carries the "process" and "levelCount" keys that PackItemViewWithBoard casts to int.
            Hashtable[] args = item.args as Hashtable[];
            for (int i = 0; i < args.Length; ++i)
            {
                PackInfo packInfo = args[i]["packInfo"] as PackInfo;
                Hashtable privateTable = new Hashtable();
                privateTable["process"] = args[i]["process"];
                privateTable["levelCount"] = packInfo.levelCount;

                m_GridView.AddItem(packInfo.title, args[i]["icon"] as Sprite, null, (bool)args[i]["interactable"], privateTable);
            }
        }

        // Makes the next GetMeasuredSize rerun MeasureSize on the new data before the rebuild is
        // queued.
        requestRemeasure = true;
        SetDirty();
    }

    private PackWithBoardScreen packScreen
    {
        get {
            if (_packScreen == null)
            {
                _packScreen = GetComponentInParent<PackWithBoardScreen>();
            }
            return _packScreen;
        }
    }

    /// <summary>
    /// data is this board's own item, so the screen gets the board index first and the pack index
    /// inside it second.
    /// </summary>
    void OnGridItemClick(GridItem item)
    {
        packScreen.OnPackItemClick(data.itemIndex, item.itemIndex);
    }


    // ----------------------
    // ILayoutElement Members
    // ----------------------

    private bool requestRemeasure = true;
    private Vector2 _measuredSize = Vector2.zero;
    public Vector2 GetMeasuredSize()
    {
        if (requestRemeasure)
        {
            _measuredSize = MeasureSize(data);
            requestRemeasure = false;
        }
        return _measuredSize;
    }

    private void SetDirty()
    {
        // A rebuild is only queued while the component and its object are active; otherwise the
        // call is dropped.
        if (!enabled || !isActiveAndEnabled || !gameObject.activeInHierarchy)
            return;
        LayoutRebuilder.MarkLayoutForRebuild(transform as RectTransform);
    }

    private bool _ignoreLayout = false;
    public virtual bool ignoreLayout { 
        get {
            return _ignoreLayout;
        }
        set {
            if (_ignoreLayout != value)
            {
                _ignoreLayout = value;
                SetDirty();
            }
        }
    }
    /// <summary>
    /// Both stay empty because the sizes are computed on demand through GetMeasuredSize.
    /// </summary>
    public void CalculateLayoutInputHorizontal()
    {   
    }

    public void CalculateLayoutInputVertical()
    {   
    }
    /// <summary>
    /// Negative flexible sizes leave flexibility unset in Unity's layout system; min and preferred
    /// both return the measured size.
    /// </summary>
    public float flexibleHeight { get { return -1; } }
    public float flexibleWidth { get { return -1; } }
    public int layoutPriority { get { return 1; } }
    public float minHeight { get { return GetMeasuredSize().y; } }
    public float minWidth { get { return GetMeasuredSize().x; } }
    public float preferredHeight { get { return minHeight; } }
    public float preferredWidth { get { return minWidth; } }

}
