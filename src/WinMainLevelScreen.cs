/*
 * Shows the result after a pack is finished, from the Player.LevelWinInfo passed to OnLoad.
 * UpdateView fills in the finished pack's name and icon, the level-up reward text and the
 * share-reward text. It also fills in the next pack, taken from the player's current
 * SelectedMainLevel. Icons are built at runtime from image bytes in Resources and destroyed on
 * unload. When entry ends, a questionnaire or a rate prompt may pop up. The share buttons can
 * grant hints, and the next-pack button goes to the play screen, optionally after an animation.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using RalbeVex.Public;
using SYVORIX.UIFrame;

public class WinMainLevelScreen : AY_ScreenView
{
	[SerializeField]
	private Text m_PackNameText;
	[SerializeField]
	private Image m_PackIconImage;
	[SerializeField]
	private Text m_BonuesText;
	[SerializeField]
	private Text m_ShareInfoText;
	
	[SerializeField]
	private bool m_HasNextPackView;
	[SerializeField]
	private Text m_NextPackNameText;
	[SerializeField]
	private Image m_NextPackIconImage;
	
	
	/// <summary>
	/// Set from OnLoad's args. UpdateView and OnEnterEnd read it without a null check, so args must
	/// be a LevelWinInfo.
	/// </summary>
	private Player.LevelWinInfo winInfo;

	public override void OnInit()
	{
		base.OnInit();
		
		AY_ViewUtil.TransformFullParent(rectTransform);
	}

	public override void OnLoad(object args)
	{
		base.OnLoad(args);

		ADHelper.RectTransformFitAdBanner(mADBannerMode, rectTransform);

		if (m_PackIconImage != null)
		{
			// The icon stays transparent until UpdateView assigns the loaded sprite and restores
			// full alpha.
			m_PackIconImage.color = new Color(1, 1, 1, 0);
		}

		winInfo = args as Player.LevelWinInfo;
		UpdateView();
	}
	
	public override void OnEnterBegin()
	{
		base.OnEnterBegin();

        AY_AudioMgr.PlaySound("AfterMain");
	}

	public override void OnEnterEnd()
	{
		base.OnEnterEnd();

                    // The questionnaire takes priority; the rate dialog is checked only when no
                    // questionnaire is due.
                    if (RateHelper.RequireShowQuestionnaire(winInfo.SelectedMainLevel)) {
                        PopupQuDialog();
                    }else if (RateHelper.RequireShowRate(winInfo.SelectedMainLevel)) {
                        PopupRateDialog();
                    }
	}

	public override void OnUnload()
	{
		base.OnUnload();
		// The pack icons were made for this screen: their textures and sprites go with it.
		if (m_PackIconImage != null)
		{
			Destroy(m_PackIconImage.sprite.texture);
			Destroy(m_PackIconImage.sprite);
		}
		if (m_NextPackIconImage != null)
		{
			Destroy(m_NextPackIconImage.sprite.texture);
			Destroy(m_NextPackIconImage.sprite);
		}
	}

	protected override void InitButton()
	{
		BtnActions.Add("btn_NextPack", BtnNextPack);

		BtnActions.Add("btn_MainShareT", BtnMainShareT);
		
		BtnActions.Add("btn_MainShareF", BtnMainShareF);

		BtnActions.Add("btn_AndroidBack", BtnNextPack);

		base.InitButton();
	}


    void PopupQuDialog() {
        // The popup runs one frame later, then SetDisable(1f) is called on the view manager.
        GameUtils.WaitForFramesDo (1, () => {
            viewManager.PopupDialogByDef ("QuestionnaireDialog", null);
            viewManager.SetDisable (1f);
        });
    }
    void PopupRateDialog() {
        GameUtils.WaitForFramesDo (1, () => {
            viewManager.PopupDialogByDef ("RateDialog", null);
            viewManager.SetDisable (1f);
        });
    }

	public static void BtnMainShareF()
	{
		// This method is static and reaches the view manager through AY_ViewManager.main. The
		// screen is disabled for the share, and the share callback re-enables it whatever the
		// outcome.
		GameUtils.WaitForFramesDo (1, () => {
			AY_ViewManager.main.SetDisable( 3f );
			
			ShareHelper.ShareStage(ShareHelper.Platform.Facebook, GameApp.player.SelectedMainLevel, (bool success, bool hasreward) => {
				AY_ViewManager.main.SetEnable();
				
                if (success && hasreward) {
					// Hints are granted one second after a share that both succeeded and carries a
					// reward. The amount comes from "share_gift_hint", and the tag is that amount
					// plus "_1" for Facebook or "_2" for Twitter.
					GameUtils.WaitForSecondsDo(1f, () => {
						int tmpShareGiftHint = AY_Data.GetInt("appparams", "share_gift_hint", ParamsUtils.GetDefault<int>("share_gift_hint"));
						
						HintMgr.IncreaseHint(tmpShareGiftHint, 3, tmpShareGiftHint + "_1", 0.017f);
					});
                }
			});
		});
	}

	public static void BtnMainShareT()
	{
		GameUtils.WaitForFramesDo (1, () => {
			AY_ViewManager.main.SetDisable( 3f );

			ShareHelper.ShareStage(ShareHelper.Platform.Twitter, GameApp.player.SelectedMainLevel, (bool success, bool hasreward) => {
				AY_ViewManager.main.SetEnable();

                if (success && hasreward) {
					GameUtils.WaitForSecondsDo(1f, () => {
						int tmpShareGiftHint = AY_Data.GetInt("appparams", "share_gift_hint", ParamsUtils.GetDefault<int>("share_gift_hint"));
						
						HintMgr.IncreaseHint(tmpShareGiftHint, 3, tmpShareGiftHint + "_2", 0.017f);	
					});
                }
			});
		});
	}

	void BtnNextPack()
	{
		if (m_HasNextPackView)
		{
			AY_ViewAnim anim = GetComponent<AY_ViewAnim>();
			if (anim != null)
			{
				// The local is declared before it is assigned so the lambda can remove itself.
				// That way a later "nextPack" play cannot navigate a second time. When no
				// AY_ViewAnim is found, the tap does nothing.
				UnityEngine.Events.UnityAction<object> OnNextPackComplete = null;
				OnNextPackComplete = (object param) =>
				{
					anim.onComplete.RemoveListener(OnNextPackComplete);
					viewManager.GotoScreen("PlayGroundScreen", GetEffectParam("PlayGroundScreen", viewName, SCREEN_BACK), null);
				};
				SetDisable();
				anim.onComplete.AddListener(OnNextPackComplete);
				anim.Play("nextPack");
			}
		}
		else
		{
			viewManager.GotoScreen("PlayGroundScreen", GetEffectParam("PlayGroundScreen", viewName, SCREEN_BACK), null);
		}
	}

	Sprite LoadSpriteStream(string path)
	{
		TextAsset tas = Resources.Load<TextAsset>(path);
		// LoadImage replaces the 1×1 placeholder with the decoded image at its own size. The
		// sprite then covers the whole texture with a centered pivot. The path must name an
		// existing TextAsset; otherwise tas is null and reading its bytes throws.
		Texture2D tex = new Texture2D(1, 1, TextureFormat.ARGB32, false);
		tex.LoadImage(tas.bytes);
		Rect rect = new Rect(0, 0, tex.width, tex.height);
		return Sprite.Create(tex, rect, new Vector2(0.5f, 0.5f));
	}

	void UpdateView()
	{
		string mainTitle = GameApp.levelMgr.GetMainLevelTitle(winInfo.SelectedMainLevel);
		
		m_PackNameText.text = string.Format(AY_Localization.GetText("WinMainLevel1", null), mainTitle.ToUpper());

		if (m_PackIconImage != null)
		{
			int curMainLevel = winInfo.SelectedMainLevel;
			// Pack numbers are padded to three digits: 7 gives "GameSprite/PackIcon/007" and 12
			// gives "GameSprite/PackIcon/012".
			string curMainIconName = curMainLevel > 9 ? "GameSprite/PackIcon/0" + curMainLevel : "GameSprite/PackIcon/00" + curMainLevel;
			m_PackIconImage.sprite = LoadSpriteStream(curMainIconName);
			m_PackIconImage.color = new Color(1, 1, 1, 1);
		}

		int rewardHints = AY_Data.GetInt("appparams", "levelup_reward", ParamsUtils.GetDefault<int>("levelup_reward"));
		// The bonus text is empty when the win has no reward or the configured amount is below 1.
		// Exactly 1 uses the singular text and more uses the plural.
		if (!winInfo.HasMainLevelReward || rewardHints < 1)
		{
			m_BonuesText.text = string.Empty;
		}
		else if (rewardHints == 1)
		{
			m_BonuesText.text = string.Format(AY_Localization.GetText("WinMainLevel2_Single", null), rewardHints);
		}
		else
		{
			m_BonuesText.text = string.Format(AY_Localization.GetText("WinMainLevel2_Plural", null), rewardHints);
		}

		rewardHints = AY_Data.GetInt("appparams", "share_gift_hint", ParamsUtils.GetDefault<int>("share_gift_hint"));
		if (m_ShareInfoText != null)
		{
			// Unlike the bonus text, an amount of 0 also uses the singular text here.
			if (rewardHints <= 1)
			{
				m_ShareInfoText.text = string.Format(AY_Localization.GetText("WinMainLevel5_Single", null), rewardHints);
			}
			else
			{
				m_ShareInfoText.text = string.Format(AY_Localization.GetText("WinMainLevel5_Plural", null), rewardHints);
			}
		}
		
		// This reads the player's SelectedMainLevel, not winInfo, so it shows the pack the player
		// moves on to.
		string nextMainTitle = GameApp.levelMgr.GetMainLevelTitle(GameApp.player.SelectedMainLevel);
		if (m_NextPackNameText != null)
		{
			m_NextPackNameText.text = string.Format(AY_Localization.GetText("WinNextMainLevel", null), nextMainTitle.ToUpper());
		}
		if (m_NextPackIconImage != null)
		{
			int nextMainLevel = GameApp.player.SelectedMainLevel;
			string nextMainIconName = nextMainLevel > 9 ? "GameSprite/PackIcon/0" + nextMainLevel : "GameSprite/PackIcon/00" + nextMainLevel;
			m_NextPackIconImage.sprite = LoadSpriteStream(nextMainIconName);
			m_NextPackIconImage.color = new Color(1, 1, 1, 1);
		}
	}
}
