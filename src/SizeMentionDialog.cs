/*
 * Dialog that fills its parent and maps the Android back button to NormalClose.
 */
using UnityEngine;
using SYVORIX.UIFrame;

public class SizeMentionDialog: AY_DialogView
{

    public override void OnInit()
    {
        AY_ViewUtil.TransformFullParent(rectTransform);
        base.OnInit();
    }

    protected override void InitButton()
    {
        BtnActions.Add("btn_AndroidBack", NormalClose);
        base.InitButton();
    }

}
