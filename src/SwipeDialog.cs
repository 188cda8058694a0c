/*
 * Dialog that stretches itself over its parent after base initialization.
 */
using UnityEngine;
using SYVORIX.UIFrame;

public class SwipeDialog: AY_DialogView
{

    public override void OnInit()
    {
        base.OnInit();
        AY_ViewUtil.TransformFullParent(rectTransform);
    }

}
