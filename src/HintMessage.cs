/*
 * Shows a short message bar: OnInit stretches the view over its parent and hides the bar, and Show
 * sets the text and starts a timed slide in and out that ends by passing viewName to
 * onAnimComplete.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SYVORIX.UIFrame;
using UnityEngine.UI;

public class HintMessage: AY_MessageView
{
    public GameObject MessageBar;
    public Text Message;
    public float delay = 2.0f;
    public TweenPosition mEffect;

    public override void OnInit()
    {
        AY_ViewUtil.TransformFullParent(rectTransform);
        base.OnInit();

        MessageBar.SetActive(false);
    }

    public override void Show(string msg, string title = null, object args = null)
    {
        MessageBar.SetActive(true);
        Message.text = msg;
        StartCoroutine(DoEffect());
    }

    /// <summary>
    /// The waits run alongside the tween, so with the default delay of 2 the completion callback
    /// fires about 0.6 + 2 + 0.2 = 2.8 s after Show.
    /// </summary>
    IEnumerator DoEffect()
    {
        yield return new WaitForSeconds(0.6f);
        mEffect.PlayForward();
        yield return new WaitForSeconds(delay);
        mEffect.PlayReverse();
        yield return new WaitForSeconds(0.2f);

        onAnimComplete.Invoke(viewName);
    }
}
