/*
 * Screen shown after a level is won: it plays a sound on entry, may then offer a questionnaire or
 * a rating dialog, and handles the share and continue presses. OnLoad stores the win info that
 * ShowRate reads later.
 */
using UnityEngine;
using RalbeVex.Public;
using SYVORIX.UIFrame;
using System.Collections;

public class FinishGameScreen : AY_ScreenView
{
    private Player.LevelWinInfo winInfo;

    #region Override

    public override void OnInit()
    {
        base.OnInit();
        AY_ViewUtil.TransformFullParent(rectTransform);
    }

    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        // args is cast with as, so any other type leaves winInfo null.
        winInfo = args as Player.LevelWinInfo;
    }

    public override void OnEnterBegin()
    {
        base.OnEnterBegin();
        AY_AudioMgr.PlaySound("FinishGame");
    }

    public override void OnEnterEnd()
    {
        base.OnEnterEnd();
        StartCoroutine(ShowRate(0));
    }

    protected override void InitButton()
    { 
        BtnActions.Add("btn_AfterFinish", BtnAfterFinish);
        BtnActions.Add("btn_ShareF", BtnShareF);
        BtnActions.Add("btn_ShareT", BtnShareT);
        // Android back behaves the same as the continue button.
        BtnActions.Add("btn_AndroidBack", BtnAfterFinish);

        base.InitButton();
    }
    #endregion

    #region Button

    /// <summary>
    /// The questionnaire takes precedence over the rating prompt, and neither appears unless the
    /// level was newly won.
    /// </summary>
    IEnumerator ShowRate(float delay)
    {
        yield return new WaitForSeconds(delay);

        if(RateHelper.RequireShowQuestionnaire(GameApp.levelMgr.packCount) && winInfo.IsNewLevel)
        { 
            PopupQuDialog();
        }
        else if (RateHelper.RequireShowRate(GameApp.levelMgr.packCount) && winInfo.IsNewLevel)
        { 
            PopupRateDialog();
        }
    } 
    private void PopupQuDialog()
    {
        // Opens the dialog one frame later, then calls SetDisable(1).
        GameUtils.WaitForFramesDo(1, () =>
        {
            viewManager.PopupDialogByDef("QuestionnaireDialog");
            viewManager.SetDisable(1);
        });
    }
    private void PopupRateDialog()
    {
        GameUtils.WaitForFramesDo(1, () =>
        {
            viewManager.PopupDialogByDef("RateDialog");
            viewManager.SetDisable(1);
        });
    }

    private void BtnShareT()
    {
        // The share result callback is ignored.
        ShareHelper.Share(ShareHelper.Platform.Twitter, false, (success, hasReward) => { });  
    }

    private void BtnShareF()
    {
        ShareHelper.Share(ShareHelper.Platform.Facebook, false, (success, hasReward) => { });  
    }

    private void BtnAfterFinish()
    {
        viewManager.GotoScreen("HomeScreen", GetEffectParam("HomeScreen", viewName, SCREEN_BACK));
    }
    #endregion
}
