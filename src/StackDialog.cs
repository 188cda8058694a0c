/*
 * Dialog whose prev and next arrow buttons, hidden at OnInit, move a P_ScrollCenterOnItem scroller
 * by one item and then update which arrow can be pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using SYVORIX.UIFrame;

public class StackDialog: AY_DialogView
{

    [SerializeField]
    private Button m_PrevBtn;
    [SerializeField]
    private Button m_NextBtn;

    private P_ScrollCenterOnItem scroller;

    public override void OnInit()
    {
        AY_ViewUtil.TransformFullParent(rectTransform);
        base.OnInit();
        m_PrevBtn.gameObject.SetActive(false);
        m_NextBtn.gameObject.SetActive(false);
    }

    /// <summary>
    /// At the first index prev is disabled and next enabled, at the last index the reverse; at any
    /// index in between, both buttons keep their current state.
    /// </summary>
    private void UpdateArrowBtnEnabled()
    {
        if (scroller.GetCurrIndex() <= 0)
        {
            m_PrevBtn.interactable = false;
            m_NextBtn.interactable = true;
        }
        else if (scroller.GetCurrIndex() >= scroller.GetItemCount() - 1)
        {
            m_PrevBtn.interactable = true;
            m_NextBtn.interactable = false;
        }
    }

    private void OnArrowBtnClick(string direction)
    {
        if (direction == "prev")
        {
            scroller.DoChange(scroller.GetCurrIndex() - 1);
        }
        else if (direction == "next")
        {
            scroller.DoChange(scroller.GetCurrIndex() + 1);
        }
        UpdateArrowBtnEnabled();
    }
}
