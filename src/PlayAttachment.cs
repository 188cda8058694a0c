/*
 * Resizes the answer background: OnViewLoad and OnViewEnterEnd widen it 100 units past each
 * horizontal anchor edge, and OnViewExitBegin brings it back to the anchors; the vertical offsets
 * stay at −400 and −150.
 */
using UnityEngine;
using SYVORIX.UIFrame;

//存储界面上需要动态响应调整的元素或本身
public class PlayAttachment: MonoBehaviour, IAY_ViewAttachment
{
    [SerializeField]
    private RectTransform m_AnswerBg;

    void Start()
    {   
    }

    void OnViewLoad(object args)
    {
        m_AnswerBg.offsetMin = new Vector2(-100, -400);
        m_AnswerBg.offsetMax = new Vector2(100f, -150f);
    }

    void OnViewEnterEnd()
    {
        m_AnswerBg.offsetMin = new Vector2(-100, -400);
        m_AnswerBg.offsetMax = new Vector2(100f, -150f);
    }

    void OnViewExitBegin()
    {
        m_AnswerBg.offsetMin = new Vector2(0, -400f);
        m_AnswerBg.offsetMax = new Vector2(0, -150f);
    }

}
