/*
 * Leaderboard screen: on entry it requests leaderboard entries, then fills a scroll pool with up
 * to 50 ranked rows.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using RalbeVex.Public;
using SYVORIX.UIFrame;

public class LeaderBoardScreen : AY_ScreenView
{ 
    public RectTransform LBPool;
    public GameObject LBPrefab; 


    #region UI
    private void BtnInvite()
    {
        FBHelper.ShowInviteDlg();
    }

    private void BtnBack()
    { 
        AY_ViewManager.main.GotoScreenBack("HomeScreen");
    }

    List<U_LBPrefab> AllLBs = new List<U_LBPrefab>(); 

    public void UpdateLB()
    {
        AllLBs.Clear(); 
        AY_ViewManager.main.SetDisable();
        // Input stays disabled and the loading HUD stays shown until UpdateLBPool answers.
        AY_ViewManager.SetLoadingHud(true, 8f);
        // The stored level defaults to 1, so the query level is 0 when nothing has been saved.
        int level = AY_Data.GetInt("apprecorder", "Level", 1) - 1;
        AY_Api.GetNewLeaderBoards("Level", UpdateLBPool, true, level);
    }

    public void UpdateLBPool(List<FBFriend> ret)
    {
        AY_ViewManager.main.SetEnable();
        AY_ViewManager.SetLoadingHud(false, 8f); 
        if (viewManager.GetCurrScreen() == this)
        {
            // Rows are capped at 50 and ranked from 1. Nothing is built if the player has already
            // left this screen, though input and the HUD are restored either way.
            int count = ret.Count>50?50:ret.Count;
            for (int i = 0; i < count; i++)
            {
                U_LBPrefab tempPF = GameObject.Instantiate(LBPrefab).GetComponent<U_LBPrefab>();
                tempPF.transform.SetParent(LBPool, true);
                tempPF.transform.localScale = Vector3.one;
                AllLBs.Add(tempPF);
                U_LBPrefab.Update(tempPF,ret[i],i+1);
            } 
        }
    }

    #endregion

    #region overide

    public override void OnLoad (object args)
    {
        base.OnLoad(args);
        ADHelper.RectTransformFitAdBanner(mADBannerMode, rectTransform);
        AY_ViewManager.SetLoadingHud(true, 8f);
    }

    public override void OnEnterEnd ()
    {
        base.OnEnterEnd();
        UpdateLB();
    }

    protected override void InitButton()
    {
        BtnActions.Add("btn_Back", BtnBack);
        BtnActions.Add("btn_Invite", BtnInvite);
        BtnActions.Add("btn_AndroidBack", BtnBack);
        base.InitButton();
    }

    #endregion
}
