/*
 * One pack row inside a board's inner grid: title, icon, a finish arrow or "done/total" text, and
 * a different background on the closing row. Awake keeps the prefab's background so a reused cell
 * can switch back to it.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;
using static SYVORIX.AY_GridView;
using SYVORIX.AY_Properties;

public class PackItemViewWithBoard: AY_GridItemViewBase
{
    [SerializeField]
    private Image m_BackImage;
    [SerializeField]
    private Image m_IconImage;
    [SerializeField]
    private Text m_TitleText;
    [SerializeField]
    private Text m_ProcessText;
    [SerializeField]
    private Image m_ArrowImage;
    [SerializeField]
    private GameObject m_LineGo;
    [SerializeField]
    private Sprite m_LastItemSprite;

    // The middle rows' look, kept from the prefab for a cell reused after it showed the last row.
    private Sprite _backSprite;
    private Image.Type _backType;

    void Awake()
    {
        _backSprite = m_BackImage.sprite;
        _backType = m_BackImage.type;
    }

    protected override void OnCommitData(GridItem item)
    {
        base.OnCommitData(item);

        interactable = item.interactable;

        m_TitleText.text = item.caption;
        m_IconImage.sprite = item.icon;

        // Both indicators are hidden first so a reused cell drops whatever it showed for its
        // previous item.
        m_ArrowImage.gameObject.SetActive(false);
        m_ProcessText.gameObject.SetActive(false);

        Hashtable args = item.args as Hashtable;

        int process = (int) args["process"];
        int levelCount = (int) args["levelCount"];
        // Ignore shows neither indicator, Finish shows the arrow, and any other value is printed
        // against the level count: process 3 with 12 levels shows "3/12".
        if (process != (int) PackProcessStatus.Ignore)
        {
            if (process == (int) PackProcessStatus.Finish)
            {
                m_ArrowImage.gameObject.SetActive(true);
            }
            else
            {
                m_ProcessText.gameObject.SetActive(true);
                m_ProcessText.text = process + "/" + levelCount;
            }
        }

        // Only the last cell gets the closing background and loses its divider line; the others get them back.
        if (item.itemIndex >= item.owner.itemCount - 1)
        {
            m_BackImage.sprite = m_LastItemSprite;
            m_BackImage.type = Image.Type.Sliced;
            m_LineGo.SetActive(false);
        }
        else
        {
            m_BackImage.sprite = _backSprite;
            m_BackImage.type = _backType;
            m_LineGo.SetActive(true);
        }
    }

    /// <summary>
    /// Returns 0.25 instead of the base value, the same alpha PackBoardItemView gives a
    /// non-interactable board title.
    /// </summary>
    protected override float noninteractableAlpha
    {
        get {
            return 0.25f;
        }
    }
}
