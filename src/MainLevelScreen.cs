/*
 * Lists level packs in a grid with progress text and lock state, and opens the chosen pack. Input
 * is disabled in OnLoad and enabled only after InitGridView finishes its delayed build. While the
 * screen is loaded, ad banner events adjust its bottom offset.
 */
using UnityEngine;
using System.Collections;
using RalbeVex.Public;
using SYVORIX;
using SYVORIX.UIFrame;

public class MainLevelScreen : AY_ScreenView
{
    public enum DescContent
    {
        SizeAndScore = 0,
        SizeAndCount = 1
    }
    [SerializeField] private AY_GridView m_gridView = null;
    /// <summary>
    /// Chooses whether the third value in the description is the level count or the score.
    /// </summary>
    [SerializeField] private DescContent m_DescContent;
    private Sprite[] Icons;
    [SerializeField] private float m_InitGridDelay = 0.3f;
    [SerializeField] private bool m_HasComingSoon = true;
    #region Properties
    private LevelMgr levelMgr
    {
        get { return GameApp.levelMgr; }
    }
    private Player player
    {
        get { return GameApp.player; }
    }

    #endregion
    #region Override

    public override void OnInit()
    {
        base.OnInit();
        m_gridView.Init();
        // Icons are matched to packs by index; packs past the end of the array get no icon.
        Icons = Resources.LoadAll<Sprite>("GameSprite/LevelIcon/");
    }

    public override void OnLoad (object args)
    {
        base.OnLoad(args);
        SetDisable(); 

        RectTransformFitAdBanner();
        AY_EventDispatcher.Instance.AddListener("adbanner_show",RectTransformFitAdBanner);
    }

    private void RectTransformFitAdBanner()
    {
        AY_ViewUtil.TransformSetBottomOffset(rectTransform, AY_AdsUtils.IsADBannerAlreadyShow() ? AY_AdsUtils.GetADBannerHeight() : 0);
    }


    public override void OnUnload()
    {
        base.OnUnload();
        m_gridView.onItemPointerClick.RemoveListener(OnGridItemClick);

        AY_EventDispatcher.Instance.RemoveListener("adbanner_show",RectTransformFitAdBanner);
    }

    public override void OnEnterBegin()
    {
        base.OnEnterBegin();
        StartCoroutine(InitGridView(m_InitGridDelay));
    }

    IEnumerator InitGridView(float delay)
    {
        yield return new WaitForSeconds(delay);
        PackInfo[] packs = GameApp.levelMgr.packs;
        for (int i = 0; i < packs.Length; i++)
        {
            int current = i + 1;
            string desc = AY_Localization.GetText("MainLevelItemDesc");
            if (m_DescContent == DescContent.SizeAndCount)
            {
                desc = string.Format(desc, packs[i].size.x, packs[i].size.y, packs[i].levelCount);
            }
            else
            {
                desc = string.Format(desc, packs[i].size.x, packs[i].size.y, packs[i].score);
            }
            Hashtable args = new Hashtable();
            args["pack"] = packs[i];
            // Progress uses current, the 1-based pack number. The last pack counts as full once
            // TopLevel exceeds levelCount, packs below TopMainLevel are full, packs above it are
            // empty, and the current one shows TopSubLevel. E.g. pack 3 with TopMainLevel 3 and
            // TopSubLevel 4 of 20 gives state 1 and 4/20.
            if (current >= levelMgr.packCount && player.TopLevel > levelMgr.levelCount)
            {
                //progressState 0：no 1：tail 2：solid
                args["progressState"] = 2;
                args["progress"] = packs[i].levelCount + "/" + packs[i].levelCount;
            }
            else if (current < player.TopMainLevel)
            {
                args["progressState"] = 2;
                args["progress"] = packs[i].levelCount + "/" + packs[i].levelCount;
            }
            else if (current > player.TopMainLevel)
            {
                args["progressState"] = 0;
                args["progress"] = "0/" + packs[i].levelCount;
            }
            else
            {
                args["progressState"] = 1;
                args["progress"] = player.TopSubLevel + "/" + packs[i].levelCount;
            }
            // A pack is unlocked when its 1-based number is at most TopMainLevel.
            m_gridView.AddItem(packs[i].title, Icons.Length > i ? Icons[i] : null, desc, i + 1 <= player.TopMainLevel, args);
        }
        if (m_HasComingSoon)
        {
            m_gridView.AddItem("coming soon", null, null, true);
        }
        // ScrollTo takes a 0-based index, hence the minus one.
        m_gridView.ScrollTo(player.TopMainLevel-1);
        // The listener is added after each build and removed in OnUnload.
        m_gridView.onItemPointerClick.AddListener(OnGridItemClick);
        SetEnable();
    }

    private void OnGridItemClick(AY_GridView.GridItem item)
    {
        // The coming-soon entry is recognised by its caption and does nothing.
        if(item.caption=="coming soon")
        {
            return;
        }
        AY_AudioMgr.PlaySound("OnButtonClick");
        // Stores the 1-based pack number for SubLevelScreen.
        player.SelectedMainLevel = item.itemIndex + 1;
        viewManager.GotoScreen("SubLevelScreen", GetEffectParam("SubLevelScreen", viewName, SCREEN_FORWARD));
    }

    protected override void InitButton()
    {
        BtnActions.Add("btn_Home", BtnHome);
        BtnActions.Add("btn_AndroidBack", BtnHome);
        
        base.InitButton();
    }
    #endregion

    #region Button

    private void BtnHome()
    {
        viewManager.GotoScreen("HomeScreen", GetEffectParam("HomeScreen", viewName, SCREEN_BACK));
    }
    #endregion
}
