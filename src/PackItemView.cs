/*
 * Fills one pack cell from its GridItem: a "coming soon" caption replaces the normal content with
 * a prefab copy, and any other item shows icon, icon label, caption, description and either
 * progress text or an arrow.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;
using static SYVORIX.AY_GridView;
using SYVORIX.AY_Properties;

public class PackItemView: AY_GridItemViewBase
{

    [SerializeField]
    private Image m_IconImage;
    [SerializeField]
    private Text m_IconText;
    [SerializeField]
    private string m_IconTextField;
    [SerializeField]
    private Text m_CaptionText;
    [SerializeField]
    private Text m_DescText;
    [SerializeField]
    private Text m_ProgressText;
    [SerializeField]
    private Image m_ArrowImage;
    [SerializeField]
    private Sprite[] m_ArrowSprites = new Sprite[3];
    [SerializeField]
    private GameObject m_lastItemPrefab;
    [SerializeField]
    private GameObject m_AnimGameObject;

    protected override void OnCommitData(GridItem item)
    {
        base.OnCommitData(item);

        interactable = item.interactable;
        // Case-insensitive match; all children of the first child except "GridView" are hidden,
        // and the prefab copy becomes the first sibling, so it draws behind the rest.
        if (item.caption.ToLower() == "coming soon")
        {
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

            GameObject comingObj = Instantiate(m_lastItemPrefab);
            comingObj.name = "ComingSoon";
            RalbeVex.Utils.AY_GameObjectUtils.SetParentAndAlign(comingObj, parentTrans.gameObject);
            comingObj.transform.SetSiblingIndex(0);
        }
        else
        {
            // args must be a Hashtable with a PackInfo under "pack", a boxed int "progressState"
            // and a non-null "progress" value, which is shown through ToString.
            Hashtable args = item.args as Hashtable;

            PackInfo packInfo = args["pack"] as PackInfo;

            int progressState = (int) args["progressState"];
            string progress = args["progress"].ToString();

            if (m_IconImage != null)
            {
                m_IconImage.sprite = item.icon;
                m_IconImage.SetNativeSize();
            }
            if (m_IconText != null && !string.IsNullOrEmpty(m_IconTextField))
            {
                // The label comes from packInfo.specTitles, looked up with the key set in the
                // inspector.
                m_IconText.text = packInfo.specTitles[m_IconTextField];
            }
            if (m_ProgressText != null)
            {
                // State 1 shows the progress text and hides the arrow, and any other state does
                // the reverse; without m_ProgressText both keep their current visibility.
                if (progressState == 1)
                {
                    m_ArrowImage.gameObject.SetActive(false);
                    m_ProgressText.gameObject.SetActive(true);
                    m_ProgressText.text = progress;
                }
                else
                {
                    m_ArrowImage.gameObject.SetActive(true);
                    m_ProgressText.gameObject.SetActive(false);
                }
            }
            m_CaptionText.text = item.caption;
            m_DescText.text = item.desc;

            // The sprite is set even when the arrow is hidden, so progressState must still index
            // m_ArrowSprites (0 to 2 by default).
            m_ArrowImage.sprite = m_ArrowSprites[progressState];
            m_ArrowImage.SetNativeSize();
        }
    }

    public override GameObject GetAnimGameObject()
    {
        if (m_AnimGameObject != null)
            return m_AnimGameObject;
        return base.GetAnimGameObject();
    }

}
