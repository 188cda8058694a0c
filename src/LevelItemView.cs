/*
 * Fills one cell of a level grid from its GridItem: level number, caption, an optional description
 * and an arrow sprite chosen by the progress state, with an optional pop-in when a thumbnail
 * sprite arrives.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using static SYVORIX.AY_GridView;

public class LevelItemView: AY_GridItemViewBase
{

    [SerializeField]
    private Text m_LevelNumText;

    [SerializeField]
    private Image m_ThumbnailImage;

    [SerializeField]
    private Text m_CaptionText;

    [SerializeField]
    private Text m_DescText;

    [SerializeField]
    private Image m_ArrowImage;

    [SerializeField]
    private bool m_PlayThumbnailAnim;

    [SerializeField]
    private GameObject m_AnimGameObject;

    [SerializeField]
    private Sprite[] m_ArrowSprites = new Sprite[3];

    /// <summary>
    /// Sets the sprite and full opacity; with m_PlayThumbnailAnim on, the image also grows from 30%
    /// to full scale over 0.3 s with an easeOutBack overshoot.
    /// </summary>
    void CreateThumbailCallback(Sprite sprite)
    {
        if (m_ThumbnailImage != null)
        {
            m_ThumbnailImage.sprite = sprite;
            m_ThumbnailImage.color = new Color(1, 1, 1, 1);
            if (m_PlayThumbnailAnim)
            {
                m_ThumbnailImage.transform.localScale = new Vector2(0.3f, 0.3f);
                AY_Tween.ScaleTo(m_ThumbnailImage.gameObject,
                    AY_Tween.Hash("time", 0.3f, "islocal", true, "x", 1.0f, "y", 1.0f, "easetype", AY_Tween.EaseType.easeOutBack)
                );
            }
        }
    }

    protected override void OnCommitData(GridItem item)
    {
        base.OnCommitData(item);

        interactable = item.interactable;

        if (m_LevelNumText != null)
        {
            // Item indices start at zero, so index 0 shows "1".
            m_LevelNumText.text = (item.itemIndex + 1).ToString();
        }

        // args must be a Hashtable with a boxed int under "progressState", or the unboxing cast
        // throws; the value indexes m_ArrowSprites, so with the default three entries it must be 0
        // to 2.
        Hashtable args = item.args as Hashtable;

        int progressState = (int) args["progressState"];

        m_CaptionText.text = item.caption;
        if (m_DescText != null)
        {
            m_DescText.text = item.desc;
        }

        m_ArrowImage.sprite = m_ArrowSprites[progressState];
        m_ArrowImage.SetNativeSize();
    }

    public override GameObject GetAnimGameObject()
    {
        if (m_AnimGameObject != null)
            return m_AnimGameObject;
        return base.GetAnimGameObject();
    }

}
