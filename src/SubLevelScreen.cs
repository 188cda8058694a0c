/*
 * Lists the sub-levels of the player's selected pack in a grid. OnLoad reads a LevelInfo for each
 * sub-level and picks the scroll target. It can also prefetch thumbnails for the window around
 * that target, and Update holds back onLoadUpdated until they arrive. OnEnterBegin fills the grid
 * after a delay using the cached infos, scrolls, hooks item clicks and re-enables the screen. A
 * click stores the chosen sub-level and opens the play screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using RalbeVex.Public;
using SYVORIX;
using SYVORIX.UIFrame;

public class SubLevelScreen : AY_ScreenView
{
	public enum DescContent
	{
		Progress,
		Trace
	}

	[SerializeField]
	private Text m_TitleText;
	[SerializeField]
	private AY_GridView m_gridView;
	[SerializeField]
	private DescContent m_DescContent;
	[SerializeField]
	private bool m_CacheThumbnail;
	[SerializeField]
	private bool m_AnimItemWhenTransting = true;
	[SerializeField]
	private int m_InViewItemCount = 9;
	[SerializeField]
	private float m_InitGridDelay = 0.3f;
	[SerializeField]
	private string m_PackScreenName = "MainLevelScreen";

	private LevelMgr levelMgr
	{
		get { return GameApp.levelMgr; }
	}
	
	private Player player
	{
		get { return GameApp.player; }
	}
	
	/// <summary>
	/// Filled in OnLoad and read by InitGridView, which therefore needs OnLoad to have run first.
	/// </summary>
	private LevelInfo[] levelsInfo = null;

	/// <summary>
	/// Zero-based grid index to scroll to, shared between OnLoad and InitGridView.
	/// </summary>
	private int scrollPos;

	private bool thumbnailsCached = false;

	public override void OnInit()
	{
		base.OnInit();

		m_gridView.Init();
	}

	public override void OnLoad(object args)
	{
		base.OnLoad(args);

		SetDisable();
		RectTransformFitAdBanner();
		AY_EventDispatcher.Instance.AddListener("adbanner_show", RectTransformFitAdBanner);

		if (m_TitleText != null)
		{
			m_TitleText.text = GameApp.levelMgr.GetMainLevelTitle(player.SelectedMainLevel);
		}

		int mainLevel = player.SelectedMainLevel;
		// Packs are 1-based in the player data, while levelMgr.packs is 0-based.
		int levelCount = levelMgr.packs[mainLevel - 1].levelCount;
		
		levelsInfo = new LevelInfo[levelCount];
		for (int i = 0; i < levelCount; i++)
		{
			int subLevel = i + 1;
			int level = levelMgr.ConvertToLevel(mainLevel, subLevel);
			LevelInfo levelInfo = new LevelInfo();
			levelInfo.FromJson(levelMgr.GetLevelInfo("levels", level));
			levelsInfo[i] = levelInfo;
		}

		// In the pack the player is working through, the target is the zero-based index of the top
		// sub-level. In any other pack it is levelCount, one past the last index.
		if (mainLevel == player.TopMainLevel)
		{
			scrollPos = player.TopSubLevel - 1;
		}
		else
		{
			scrollPos = levelMgr.packs[mainLevel - 1].levelCount;
		}

		// cache thumbnails
		int cacheCount = m_InViewItemCount;
		cacheCount = Mathf.Min(cacheCount, levelCount);
		int startPos = scrollPos;
		// The prefetch window is clamped to fit inside the pack. For example, with 20 levels, 9 in
		// view and scrollPos 18, startPos becomes min(11, 18) = 11, so items 11 to 19 are fetched.
		startPos = Mathf.Max(0, Mathf.Min(levelCount - cacheCount, startPos));

		// thumbnailsCached turns true only after cacheCount callbacks have arrived; onLoadUpdated
		// is held back in Update until then, on every load.
		thumbnailsCached = false;
		int cmplCount = 0;
		Action<Sprite> ThumbnailCallback = (Sprite sp) => {
			cmplCount++;
			if (cmplCount >= cacheCount)
			{
				thumbnailsCached = true;
			}
		};
		if (m_CacheThumbnail)
			for (int i = startPos; i < startPos + cacheCount; i++)
			{
				LevelThumbnailCreater.instance.FetchThumbnail(levelsInfo[i].queue, levelsInfo[i].mapSize, true, ThumbnailCallback);
			}
		else
			thumbnailsCached = true;
	}

	void RectTransformFitAdBanner()
	{
		AY_ViewUtil.TransformSetBottomOffset(rectTransform, AY_AdsUtils.IsADBannerAlreadyShow() ? AY_AdsUtils.GetADBannerHeight() : 0);
	}

	public override void OnUnload()
	{
		base.OnUnload();

		if (m_CacheThumbnail)
			LevelThumbnailCreater.instance.ClearCache();

		// The click listener is added in InitGridView, not in OnLoad, so it is removed here.
		m_gridView.onItemPointerClick.RemoveListener(OnGridItemClick);
		AY_EventDispatcher.Instance.RemoveListener("adbanner_show", RectTransformFitAdBanner);

	}

	public override void OnEnterBegin()
	{
		base.OnEnterBegin();

		// Entry animation for items follows m_AnimItemWhenTransting only during the transition.
		// OnEnterEnd sets it back to true.
		m_gridView.autoItemEnterAnim = m_AnimItemWhenTransting;
		StartCoroutine(InitGridView(m_InitGridDelay));
	}

	public override void OnEnterEnd()
	{
		base.OnEnterEnd();

		m_gridView.autoItemEnterAnim = true;
	}

	/// <summary>
	/// base.Update is not called; this override raises both callbacks itself. The only difference
	/// is that onLoadUpdated also waits for thumbnailsCached.
	/// </summary>
	protected override void Update()
	{
		if (onInitInvoked)
		{
			onInitUpdated.Invoke(this);
			onInitInvoked = false;
		}

		if (onLoadInvoked && thumbnailsCached)
		{
			onLoadUpdated.Invoke(this);
			onLoadInvoked = false;
		}
	}


	IEnumerator InitGridView(float delay)
	{
		yield return new WaitForSeconds(delay);

		int mainLevel = player.SelectedMainLevel;
		int levelCount = levelMgr.packs[mainLevel - 1].levelCount;
		
		for (int i = 0; i < levelCount; i++)
		{
			int subLevel = i + 1;
			int level = levelMgr.ConvertToLevel(mainLevel, subLevel);
			LevelInfo levelInfo = levelsInfo[i];
			
			Hashtable arg = new Hashtable();
			arg["level"] = levelInfo;

			// progressState is 2 for finished, 1 for the current frontier and 0 for later levels.
			// For example, with TopMainLevel 3 and TopSubLevel 4, pack 3 gives 2 for sub-levels
			// 1–3, 1 for sub-level 4 and 0 for 5 onward.
			if (mainLevel < player.TopMainLevel){
				
				arg["progressState"] = 2;
				
			}else {
				if (subLevel < player.TopSubLevel) {

					arg["progressState"] = 2;

				} else if (subLevel > player.TopSubLevel) { 

					arg["progressState"] = 0;

				} else {

					arg["progressState"] = 1;

				}
			}
			
			m_gridView.AddItem(string.Format(AY_Localization.GetText("SubLevel1", null), subLevel),
			                   null,
			                   m_DescContent == DescContent.Trace ? levelInfo.trace : GetLevelProgress(level),
			                   mainLevel >= player.TopMainLevel ? subLevel <= player.TopSubLevel : true, 
			                   arg);
		}

		m_gridView.ScrollTo(scrollPos);
		
		m_gridView.onItemPointerClick.AddListener(OnGridItemClick);

		SetEnable();
	}

	string GetLevelProgress(int level)
	{
		string strInfo;

		bool passed = false;
		int hintUsedCount = 0;

		int tmpPackLevel;
		int tmpSubLevel;
		levelMgr.ConvertToPackAndSubLevel(level, out tmpPackLevel, out tmpSubLevel);

		GameApp.player.HintGetLevelUsedCount(tmpPackLevel, tmpSubLevel, out passed, out hintUsedCount);

		strInfo = passed ? AY_Localization.GetText("SubLevelA1", null) : AY_Localization.GetText("SubLevelA2", null);

		// Hint usage is appended only when it is non-zero. A count of 1 uses the "SubLevel3" text
		// and any other count uses "SubLevel2".
		if(hintUsedCount != 0)
		{
			if(hintUsedCount != 1)
			{
				strInfo = strInfo + "   " + string.Format(AY_Localization.GetText("SubLevel2", null), hintUsedCount);
			}
			else
			{
				strInfo = strInfo + "   " + string.Format(AY_Localization.GetText("SubLevel3", null), hintUsedCount);
			}
		}

		return strInfo;
	}

	void OnGridItemClick(AY_GridView.GridItem item)
	{
		AY_AudioMgr.PlaySound("OnButtonClick");

		// Grid items are zero-based and SelectedSubLevel is 1-based.
		GameApp.player.SelectedSubLevel = item.itemIndex + 1;
		GameApp.Mode = GameMode.Normal;

		viewManager.GotoScreen("PlayGroundScreen", GetEffectParam("PlayGroundScreen", viewName, SCREEN_FORWARD), null);
	}

	protected override void InitButton()
	{
		BtnActions.Add("btn_Back", BtnBack);
		BtnActions.Add("btn_AndroidBack", BtnBack);
		
		base.InitButton();
	}
	
	void BtnBack()
	{
		viewManager.GotoScreen(m_PackScreenName, GetEffectParam(m_PackScreenName, viewName, SCREEN_BACK), null);
	}
}
