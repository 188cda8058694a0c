/*
 * Purchase-failure dialog whose retry button closes it, disables the main view, shows the loading
 * HUD, and one frame later retries the stored goods id.
 */
using UnityEngine;
using SYVORIX.UIFrame;

public class ShopFailedDialog : AY_DialogView {

    private string goodsId;

    public override void OnInit()
    {
        AY_ViewUtil.TransformFullParent(rectTransform);
        goodsId = HintMgr.BuyFailedGoodsId;
        base.OnInit();
    }

    protected override void InitButton()
    {
        BtnActions.Add("btn_StoreTryAgain", BtnStoreTryAgain);
        base.InitButton();
    }

    private void BtnStoreTryAgain()
    {
        viewManager.CloseCurrDialog(AY_EffectType.None);
        AY_ViewManager.main.SetDisable();
        AY_ViewManager.SetLoadingHud(true, 8f, false);
        // goodsId is set only in OnInit, so the retry uses the id HintMgr held then; an empty id
        // skips the retry.
        GameUtils.WaitForFramesDo(1, () =>
        {
            if (!string.IsNullOrEmpty(goodsId))
            {
                HintMgr.TryBuyAgain(goodsId);
            }
        });
    }

}
