/*
 * Main menu: shows the hint count and daily puzzle state, and sends each button to its screen or
 * dialog. Hint listeners are added in OnLoad and removed in OnUnload. The daily button is
 * refreshed on load, when the app regains focus and before the daily level is entered. On the
 * first run of a new version, OnNewVersionOnce may show the new-version dialog once for that
 * version.
 */
using UnityEngine;
using UnityEngine.UI;
using RalbeVex.Public;
using System.Linq;
using SYVORIX.UIFrame;

public class HomeScreen : AY_ScreenView
{
    public Text HintCount;
    public GameObject btnDaily;
    public GameObject logoDaily;
    /// <summary>
    /// Screen opened by the main level button.
    /// </summary>
    public string m_PackScreenName = "MainLevelScreen";
    /// <summary>
    /// Dialog opens SettingDialog as a popup; any other value goes to SettingScreen.
    /// </summary>
    public AY_ViewType m_SettingViewType;

    #region Override

     
    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        ADHelper.RectTransformFitAdBanner(mADBannerMode, rectTransform);
        OnHintCountChanged(0);

        HintMgr.onHintIncrease.AddListener(OnHintCountChanged);
        HintMgr.onHintDecrease.AddListener(OnHintCountChanged);
        UpdateDailyPuzzleBtn();

        GameUtils.WaitForFramesDo(10, () => {
        });
    }

    public override void OnEnterEnd()
    {
        base.OnEnterEnd();
        if (GameApp.NewVersionFirstRun)
        {
            OnNewVersionOnce();
        }
    }

    void OnApplicationFocus(bool isFocus)
    {
        if(isFocus)
        {
            UpdateDailyPuzzleBtn();
        }
    }



    private void OnNewVersionOnce()
    {
        // Store-specific key for a comma-separated list of versions that always get the dialog.
        string specialKey = string.Format("{0}_special_ver",AY_Utils.GetStoreTarget());
        string specialVers = AY_Data.GetString("gameparams", specialKey, string.Empty);
        int ver = AY_Data.GetInt("appcfg", "ver");
        // Per-version flag, saved before the work below, so that work runs once per version
        // number.
        bool runned = AY_Data.GetBool("apprecorder", "VersionRun" + ver);
        if (runned == false)
        {
            AY_Data.SetBool("apprecorder","VersionRun" + ver, true, true);  

            GameApp.player.TryFixProcess();

            int lastDigitVer = AY_RalbeVex.GetVersionBeforeUpdate();
            // Compares each version divided by ten and floored: going from 19 to 23 gives 1
            // against 2 and shows the dialog, while going from 21 to 23 does not unless 23 is in
            // the special list.
            if(Mathf.FloorToInt(ver/ 10f) > Mathf.FloorToInt(lastDigitVer/10f)
               || specialVers.Split(',').Contains(ver.ToString()))
            {
                AY_ViewManager.main.PopupDialogByDef("NewVersionDialog");
            }
        }
    }

    public override void OnUnload()
    {
        HintMgr.onHintIncrease.RemoveListener(OnHintCountChanged);
        HintMgr.onHintDecrease.RemoveListener(OnHintCountChanged);

        base.OnUnload();
    }

    protected override void InitButton()
    {
        BtnActions.Add("btn_MainLevel", BtnMainLevel);
        BtnActions.Add("btn_LeaderBoard", BtnLeaderBoard);
        BtnActions.Add("btn_Setting", BtnSetting);
        BtnActions.Add("btn_Shop", BtnShop);
        BtnActions.Add("btn_DailyLevel", BtnDailyLevel);
        BtnActions.Add("btn_CreatePuzzle", BtnCreatePuzzle);
        BtnActions.Add("btn_FetchPuzzle", BtnFetchPuzzle);
        BtnActions.Add("btn_AndroidBack", BtnAndroidBack);

        base.InitButton();
    }

    private void BtnFetchPuzzle()
    {
        viewManager.PopupDialogByDef("FetchPuzzleDialog");
    }

    private void BtnCreatePuzzle()
    {
        viewManager.GotoScreenForward("CreatePuzzleScreen");
    }

    private void BtnDailyLevel()
    { 
        // Refreshes the button first, then records the daily state and top reached level before
        // choosing between the play screen and the failure dialog.
        UpdateDailyPuzzleBtn();
        AY_GTA.TrackeventDailyLevelEnter(GameApp.player.GetDailyLevelState(), "HomeScreen");
        GameApp.player.SaveDailyTopReachedLevel();
        if (GameApp.levelMgr.IsEffectiveDailyLevel)
        { 
           GameApp.Mode = GameMode.Daily;
           viewManager.GotoScreen("PlayGroundScreen", GetEffectParam("PlayGroundScreen", viewName, SCREEN_FORWARD));
        }
        else
            viewManager.PopupDialogByDef("DailyFailedDialog");
    }

    private void BtnLeaderBoard()
    {
        FBHelper.ShowLeaderBoard();
    }

    private void BtnSetting()
    { 
        if (m_SettingViewType == AY_ViewType.Dialog)
        {
            viewManager.PopupDialogByDef("SettingDialog", GetEffectParam("SettingDialog", viewName, DIALOG_OPEN));
        }
        else
        {
            viewManager.GotoScreen("SettingScreen", GetEffectParam("SettingScreen", viewName, SCREEN_BACK));
        }
    }

    private void BtnShop()
    {
        viewManager.PopupDialogByDef("ShopDialog");
    }

    private void BtnMainLevel()
    { 
        AY_GTA.TrackeventStartClick("btn_MainLevel");
        viewManager.GotoScreen(m_PackScreenName, GetEffectParam(m_PackScreenName, viewName, SCREEN_FORWARD));
    }

    private void BtnAndroidBack()
    {
        // Android back sends the app to the background instead of leaving the screen.
        AY_RalbeVex.MoveTaskToBack();
    }
    #endregion

    #region UI

    void OnHintCountChanged(int count)
    {
        if (HintCount != null)
        {
            // The argument is ignored; the text always reads HintMgr.hintCount.
            HintCount.text = HintMgr.hintCount.ToString();
        }
    }

    public void UpdateDailyPuzzleBtn()
    {
        // Everything here depends on logoDaily being set. btnDaily hides when the daily level is
        // not reasonable, and the logo shows only when the daily level is effective.
        if (logoDaily != null)
        {
            if(!GameApp.levelMgr.IsReasonableDailyLevel)
            {
                btnDaily.SetActive(false);
                return;
            }
            else
            {
                btnDaily.SetActive(true); 
            }
            logoDaily.SetActive(GameApp.levelMgr.IsEffectiveDailyLevel);
        }
    }


    #endregion
}
