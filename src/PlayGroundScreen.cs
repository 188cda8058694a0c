/*
 * Runs the puzzle play screen. On load it builds the current level for the active game mode
 * (normal, daily or fetched puzzle), passes it to CoreController and subscribes to the
 * controller's events. Those events come back here: pressed-string changes redraw the title, word
 * and hint events refresh the hint buttons, revealed letters spawn particles, and level-up opens a
 * win dialog for the current mode. That dialog's close handlers either load the next level or move
 * to another screen. The three win-view fields hold whichever dialog is open, and the back button
 * uses them as state flags. OnInit must run before OnLoad, because OnLoad assumes the controller
 * is already initialised.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using SYVORIX.UIFrame;
using RalbeVex.Public;
using SimpleJSON;

public class PlayGroundScreen : AY_ScreenView
{
	[SerializeField]
	private CoreController m_CoreController;
	[SerializeField]
	private int m_CharClickAudioCount = 1;
	[SerializeField]
	private int m_WordRightAudioCount = 1;
	public enum TitleDefault
	{
		PackTitle,
		PackSpecTitle,
		Trace,
		ImageTitle
	}
	/// <summary>
	/// Chooses which text GetTitleDefault shows while no letters are pressed.
	/// </summary>
	[SerializeField]
	private TitleDefault m_TitleDefault;
	/// <summary>
	/// When non-empty, InitCurrLevel builds its title from the special-title table under this tag
	/// instead of the main title table.
	/// </summary>
	[SerializeField]
	private string m_SpecTitleTag;
	[SerializeField]
	private ITitleAnim m_TitleAnim;
	[SerializeField]
	private GameObject m_RevealLetterParticle;
	[SerializeField]
	private GameObject m_TitleImage;
	[SerializeField]
	private Text m_TitleText;
	[SerializeField]
	private Text m_SolvedText;
	[SerializeField]
	private GameObject m_StackMentionBar;
	[SerializeField]
	private GameObject m_HintButton;
	[SerializeField]
	private GameObject m_HintOverButton;
	[SerializeField]
	private GameObject m_MoreHintButton;
	[SerializeField]
	private Text m_HintCountText;
	/// <summary>
	/// When true, the more-hint button always opens the shop and skips the share-flag check.
	/// </summary>
	[SerializeField]
	private bool m_MoreHintBtnOpenShop = false;

	
	private string btnClickAudio = "OnButtonClick";

	#region Properties
	private Player player
	{
		get
		{
			return GameApp.player;
		}
	}

	private LevelMgr levelMgr
	{
		get
		{
			return GameApp.levelMgr;
		}
	}

	#endregion

	/// <summary>
	/// Result returned by the player's level-win handling. It is read again later, when the win
	/// dialog begins to close and after it has closed.
	/// </summary>
	private Player.LevelWinInfo winInfo;
	/// <summary>
	/// Holds the open normal-mode win dialog and is null otherwise, so IsWinState and BtnBack can
	/// test it.
	/// </summary>
	AY_DialogView winView;
	AY_DialogView winDailyView;
	AY_DialogView winFetchedView;

	/// <summary>
	/// Hint count changes can arrive at any time, so they are subscribed here and removed in
	/// OnUninit. The ad listener is removed earlier, in OnExitBegin.
	/// </summary>
	public override void OnInit ()
	{
		base.OnInit ();
		HintMgr.onHintIncrease.AddListener (OnHintCountChanged);
		HintMgr.onHintDecrease.AddListener (OnHintCountChanged);
		viewManager.AddListener("adinterstitial_hide", OnADMouseUp);
		m_CoreController.Init ();
	}
	
	public override void OnLoad (object args)
	{
		base.OnLoad (args);
		ADHelper.RectTransformFitAdBanner (mADBannerMode, rectTransform);
		InitCurrLevel ();
		StartPlay ();
	}
	
	public override void OnUninit ()
	{
		base.OnUninit ();
		HintMgr.onHintIncrease.RemoveListener (OnHintCountChanged);
		HintMgr.onHintDecrease.RemoveListener (OnHintCountChanged);
	}
	
	/// <summary>
	/// Waits for the character intro to finish plus 0.05 s before condition events can open
	/// dialogs. For example, charInitTimeAll of 0.8 gives a 0.85 s disable.
	/// </summary>
	public override void OnEnterEnd ()
	{
		base.OnEnterEnd ();
		m_CoreController.InitCharacters ();
		float disableTime = m_CoreController.tweenParam.charInitTimeAll + 0.05f;
		SetDisable (disableTime);
		GameUtils.WaitForSecondsDo (disableTime, () =>
		{
			CheckConditionEvents();
		});
	}
	
	public override void OnExitBegin ()
	{
		base.OnExitBegin();
		m_CoreController.OnExitCharacterButtonTween();
		viewManager.RemoveListener("adinterstitial_hide", OnADMouseUp);
	}

	#region Btn Callbacks
	protected override void InitButton()
	{
		BtnActions.Add ("btn_Help", OnHelpBtnClick);
		BtnActions.Add ("btn_Reload", OnBtnReloadClick);
		BtnActions.Add ("btn_Hint", OnBtnHintClick);
		BtnActions.Add ("btn_MoreHint", OnMoreHintBtnClick);
		BtnActions.Add ("btn_AddHint", OnAddHintBtnClick);
		BtnActions.Add ("btn_Back", BtnBack);
		BtnActions.Add ("btn_AndroidBack", BtnBack);
		base.InitButton ();
	}

	void OnWordRight ()
	{
		UpdateHintButton ();
	}

	void OnCoreStuck ()
	{
		player.ConditionEvent ("StackMention", EventStuckMention);
	}

	void OnCoreCharClickOver ()
	{
		player.ConditionEvent ("SwipeMention", EventSwipeMention);
	}

	/// <summary>
	/// Switches between three button states. If every answer box is open but some answer is wrong,
	/// it shows the hint-over button. If boxes remain and hints are left, it shows the hint button.
	/// If boxes remain with no hints, it shows the more-hint button. When all answers are right,
	/// the buttons are left as they are.
	/// </summary>
	void UpdateHintButton ()
	{
		if (m_CoreController.unopenedAnswerBoxes.Count == 0)
		{
			if (m_CoreController.IsAllAnswerRight ())
			{
				return;
			}
			m_HintButton.SetActive (false);
			m_HintOverButton.SetActive (true);
			m_MoreHintButton.SetActive (false);
		}
		else
		{
			m_HintOverButton.SetActive (false);
			if (HintMgr.hintCount <= 0)
			{
				m_MoreHintButton.SetActive (true);
				m_HintButton.SetActive (false);
			}
			else
			{
				m_HintButton.SetActive (true);
				m_MoreHintButton.SetActive (false);
			}
		}
	}

	void HintCountUpdate ()
	{
		// Falls back to a bare "{0}" when the localized format is missing, so the count still
		// shows as a plain number.
		string hintAddBtnString = AY_Localization.GetText ("HintCount");
		hintAddBtnString = string.IsNullOrEmpty (hintAddBtnString) ? "{0}" : hintAddBtnString;
		m_HintCountText.text = string.Format (hintAddBtnString, HintMgr.hintCount.ToString());
	}

	void OnHintCountChanged (int count)
	{
		HintCountUpdate ();
		UpdateHintButton ();
	}

	void OnAddHintBtnClick ()
	{
		// Passes fixed arguments to HintMgr, then refreshes the count label directly.
		HintMgr.IncreaseHint (10, 5, "5_0", 17.0f / 1000.0f);
		HintCountUpdate ();
	}

	/// <summary>
	/// The levelInfo null check keeps IsAllAnswerRight from running before a level exists. Once the
	/// level is solved, a tap here is ignored.
	/// </summary>
	void OnMoreHintBtnClick ()
	{
		if (m_CoreController.levelInfo != null && m_CoreController.IsAllAnswerRight ())
		{
			return;
		}
		AY_AudioMgr.PlaySound (btnClickAudio);
		if (m_MoreHintBtnOpenShop)
		{
			viewManager.PopupDialogByDef ("ShopDialog");
			return;
		}
		// Opens the more-hint dialog while either stored share flag is still false; once both are
		// true, it opens the shop instead.
		if (!AY_Data.GetBool ("apprecorder", "FBShare") || !AY_Data.GetBool ("apprecorder", "TwitterShare"))
		{
			viewManager.PopupDialogByDef ("MoreHintDialog");
		}
		else
		{
			viewManager.PopupDialogByDef ("ShopDialog");
		}
	}
	
	void OnBtnHintClick ()
	{
		if (m_CoreController.levelInfo != null && m_CoreController.IsAllAnswerRight ())
		{
			return;
		}
		AY_AudioMgr.PlaySound (btnClickAudio);
		// The hint count is only decremented when the controller reports that the hint was
		// actually used.
		if (m_CoreController.UseHint (true))
		{
			HintMgr.DecreaseHint ();
		}
		HintCountUpdate ();
		UpdateHintButton ();
	}

	void OnBtnReloadClick ()
	{
		if (m_CoreController.levelInfo != null && m_CoreController.IsAllAnswerRight ())
		{
			return;
		}
		AY_AudioMgr.PlaySound (btnClickAudio);
		m_CoreController.Reset ();
		UpdateHintButton ();
	}
	
	void OnHelpBtnClick ()
	{
		if (m_CoreController.levelInfo != null && m_CoreController.IsAllAnswerRight ())
		{
			return;
		}
		AY_AudioMgr.PlaySound (btnClickAudio);
		viewManager.PopupDialogByDef ("HelpDialog");
	}

	void OnADMouseUp ()
	{
		m_CoreController.OnFinishSelect (false);
	}
	#endregion

	/// <summary>
	/// Normal mode queues three condition events and daily mode queues only the how-to-play one;
	/// fetched puzzles queue none.
	/// </summary>
	void CheckConditionEvents ()
	{
		if (GameApp.Mode == GameMode.Normal)
		{
			player.ConditionEvent ("FirstHTP", EventFirstHTP);
			player.ConditionEvent ("SizeMention", EventSizeMention);
			player.ConditionEvent ("NotificationRequestPop", EventNotificationRequestPop);
		}
		else if (GameApp.Mode == GameMode.Daily)
		{
			player.ConditionEvent ("FirstHTP", EventFirstHTP);
		}
	}

	/// <summary>
	/// The sound hooks are delegates the controller calls directly, not events; they are assigned,
	/// so calling this again replaces them rather than adding more.
	/// </summary>
	void StartPlay ()
	{
		m_CoreController.onLevelUp.AddListener (OnLevelUp);
		m_CoreController.onWordRight.AddListener (OnWordRight);
		m_CoreController.onStuck.AddListener (OnCoreStuck);
		m_CoreController.onCharClickOver.AddListener (OnCoreCharClickOver);
		m_CoreController.onLetterRevealed.AddListener (OnLetterRevealed);
		m_CoreController.onPressedStrChanged.AddListener (OnPressedStrChanged);
		m_CoreController.CharPressedSoundAction = AudioOnCharClick;
		m_CoreController.WordRightSoundAction = AudioOnWordRight;
	}

	void StopPlay()
	{
		m_CoreController.onLevelUp.RemoveListener (OnLevelUp);
		m_CoreController.onWordRight.RemoveListener (OnWordRight);
		m_CoreController.onStuck.RemoveListener (OnCoreStuck);
		m_CoreController.onCharClickOver.RemoveListener (OnCoreCharClickOver);
		m_CoreController.onLetterRevealed.RemoveListener (OnLetterRevealed);
		m_CoreController.onPressedStrChanged.RemoveListener (OnPressedStrChanged);
		m_CoreController.UninitLevel ();
		// Restores the bar's alpha to 1 before hiding it, so it is not left partly faded the next
		// time it is shown.
		if (m_StackMentionBar != null && m_StackMentionBar.activeSelf)
		{
			this.StopCoroutine (AutoCloseStackMentionBar ());
			CanvasGroup c = m_StackMentionBar.GetComponent<CanvasGroup> ();
			if (c != null)
			{
				c.alpha = 1;
			}
			m_StackMentionBar.SetActive (false);
		}
	}

	/// <summary>
	/// Clears the previous level, then reads the level JSON, level number and solved text for the
	/// mode. Normal mode reads the "levels" table at the player's selected level. Daily mode reads
	/// "levels_daily" at the current daily level. Fetched mode converts the player's fetched puzzle
	/// to JSON.
	/// </summary>
	void InitCurrLevel()
	{
		m_CoreController.UninitLevel ();
		JSONNode levelNode = new JSONNode();
		bool ifNewLevel = true;
		int level = 1;
		string titleText = string.Empty;
		string solvedText = string.Empty;
		if (GameApp.Mode == GameMode.Normal)
		{
			levelNode = levelMgr.GetLevelInfo("levels", player.SelectedLevel);
			level = player.SelectedLevel;
			ifNewLevel = player.IsNewLevel ();
			float solvedPercent = levelMgr.SolvePercentGet (player.SelectedLevel);
			string solvedString = AY_Localization.GetText ("PlayGround1");
			solvedString = string.IsNullOrEmpty(solvedString) ? "{0}" : solvedString;
			// Shows the solved line only when the percent is above zero, formatted with two
			// decimals. For example, 37.5 becomes "37.50".
			solvedText = solvedPercent > 0 ? string.Format (solvedString, solvedPercent.ToString ("f2")) : string.Empty;
			if (!string.IsNullOrEmpty (m_SpecTitleTag))
			{
				titleText = levelMgr.GetSpecialMainLevelTitle (m_SpecTitleTag, player.SelectedMainLevel) + " - " + player.SelectedSubLevel;
			}
			else
			{
				titleText = levelMgr.GetMainLevelTitle (player.SelectedMainLevel) + " - " + player.SelectedSubLevel;
			}
		}
		else if (GameApp.Mode == GameMode.Daily)
		{
			levelNode = levelMgr.GetLevelInfo("levels_daily", levelMgr.CurrentDailyLevel);
			level = levelMgr.CurrentDailyLevel;
			solvedText = string.Empty;
			titleText = AY_Localization.GetText ("DailyExercise");
		}
		else if (GameApp.Mode == GameMode.Fetched)
		{
			levelNode = player.fetchedPuzzle.ToJson();
			solvedText = string.Empty;
			titleText = AY_Localization.GetText ("FindPuzzle1");
		}
		
		m_TitleText.text = GetTitleDefault ();
		if (m_TitleDefault == TitleDefault.ImageTitle)
		{
			m_TitleImage.SetActive (true);
		}
		if (m_SolvedText != null)
		{
			m_SolvedText.text = solvedText;
		}
		// This must run before levelInfo is read below, because the controller fills levelInfo
		// during InitLevel.
		m_CoreController.InitLevel (GameApp.Mode, levelNode, level, ifNewLevel);

		LevelInfo levelInfo = m_CoreController.levelInfo;
		// Builds a tracking level id that differs by mode: normal level 12 stays 12, daily level
		// 12 becomes 990012, and fetched puzzle id 345 becomes -345.
		int gaLevel = 1;
		string levelWords = string.Empty;
		if (GameApp.Mode == GameMode.Normal)
		{
			gaLevel = level;
		}
		else if (GameApp.Mode == GameMode.Daily)
		{
			gaLevel = 990000 + level;
		}
		else if (GameApp.Mode == GameMode.Fetched)
		{
			gaLevel = player.fetchedPuzzleID_Base10 * -1;
		}
		if (levelInfo.words != null && levelInfo.words.Length > 0)
		{
			levelWords   = string.Join (",", levelInfo.words);
		}
		AY_GTA.TrackeventLevelBegin (gaLevel, levelInfo.mapSize, levelWords);

		// Answer setup and the hint button refresh are delayed two frames after InitLevel;
		// UpdateHintButton reads unopenedAnswerBoxes, which InitAnswer prepares.
		GameUtils.WaitForFramesDo (2, () =>
		{
			m_CoreController.InitAnswer ();
			HintCountUpdate ();
			UpdateHintButton ();
		});
	}

	/// <summary>
	/// Trace mode parses the same level JSON into a throwaway LevelInfo just to read its trace
	/// text. ImageTitle returns an empty string so that only the title image is visible. Fetched
	/// mode always uses the localized puzzle title, whatever m_TitleDefault is.
	/// </summary>
	string GetTitleDefault ()
	{
		string title = string.Empty;
		if (GameApp.Mode == GameMode.Normal)
		{
			if (m_TitleDefault == TitleDefault.Trace)
			{
				LevelInfo tmpLevel = new LevelInfo ();
				tmpLevel.FromJson (levelMgr.GetLevelInfo ("levels", player.SelectedLevel));
				title = tmpLevel.trace;
			}
			else if (m_TitleDefault == TitleDefault.PackSpecTitle)
			{
				title = levelMgr.GetSpecialMainLevelTitle (m_SpecTitleTag, player.SelectedMainLevel) + " - " + player.SelectedSubLevel;
			}
			else if (m_TitleDefault == TitleDefault.ImageTitle)
			{
				title = string.Empty;
			}
			else
			{
				title = levelMgr.GetMainLevelTitle (player.SelectedMainLevel) + " - " + player.SelectedSubLevel;
			}
		}
		else if (GameApp.Mode == GameMode.Daily)
		{
			if (m_TitleDefault == TitleDefault.Trace)
			{
				LevelInfo tmpLevel = new LevelInfo ();
				tmpLevel.FromJson (levelMgr.GetLevelInfo ("levels_daily", levelMgr.CurrentDailyLevel));
				title = tmpLevel.trace;
			}
			else if (m_TitleDefault == TitleDefault.ImageTitle)
			{
				title = string.Empty;
			}
			else
			{
				title = AY_Localization.GetText ("DailyExercise");
			}
		}
		else if (GameApp.Mode == GameMode.Fetched)
		{
			title = AY_Localization.GetText ("FindPuzzle1");
		}
		return title;
	}

	/// <summary>
	/// With nothing pressed, it restores the default title and the image. Otherwise it hides the
	/// image and shows the pressed letters.
	/// </summary>
	void OnPressedStrChanged ()
	{
		string curPressedStr = m_CoreController.pressedString;
		if (string.IsNullOrEmpty (curPressedStr))
		{
			if (m_TitleImage != null)
			{
				m_TitleImage.SetActive (true);
			}
			m_TitleText.text = GetTitleDefault();
		}
		else
		{
			if (m_TitleImage != null)
			{
				m_TitleImage.SetActive (false);
			}
			// Strings over 14 characters are cut to their first 6 and last 7 characters around
			// "...". For example, 20 letters "ABCDEFGHIJKLMNOPQRST" become "ABCDEF...NOPQRST",
			// which is 16 characters.
			if (curPressedStr.Length > 14)
			{
				m_TitleText.text = curPressedStr.Substring (0, 6) + "..." + curPressedStr.Substring (curPressedStr.Length - 7);
			}
			else
			{
				m_TitleText.text = curPressedStr;
			}
		}
		if (null != m_TitleAnim)
		{
			m_TitleAnim.AnimWithSize ();
		}
	}

	void AudioOnCharClick (int index)
	{
		// Cycles clips 1..count by index. With a count of 3, index 4 plays "OnClickCB/2".
		AY_AudioMgr.PlaySound ("OnClickCB/" + (index % m_CharClickAudioCount + 1));
	}

	void AudioOnWordRight (int index, bool ifLast = false)
	{
		if (ifLast)
		{
			AY_AudioMgr.PlaySound ("OnCBToHP/" + m_WordRightAudioCount);
		}
		else
		{
			// Indexes are treated as starting at 1. With a count of 3, index 1 plays clip 1 and
			// index 4 plays clip 1 again, while the last word always plays clip 3.
			AY_AudioMgr.PlaySound ("OnCBToHP/" + ((index - 1) % m_WordRightAudioCount + 1));
		}
	}

	bool IsFetchedWinState ()
	{
		return null != winFetchedView;
	}

	bool IsDailyWinState ()
	{
		return null != winDailyView;
	}
	
	bool IsWinState ()
	{
		return null != winView;
	}

	/// <summary>
	/// Runs eight frames after the normal win dialog closes. Finishing every level, or the
	/// all-panel test flag, goes to the finish screen. A newly finished main level, or the
	/// main-panel test flag, goes to the main-level win screen. Each test flag is cleared after
	/// use. Otherwise the next level, already loaded at begin-close, replays its character intro,
	/// and input is re-enabled after the same delay OnEnterEnd uses.
	/// </summary>
	void HandleWinViewClose ()
	{
		if (winInfo.IsAllLevelFinished || player._win_all_panel_test)
		{
			viewManager.GotoScreen ("FinishGameScreen", GetEffectParam ("FinishGameScreen", viewName, 1, SCREEN_FORWARD), winInfo);
			player._win_all_panel_test = false;
		}
		else if ((winInfo.IsNewLevel && winInfo.IsMainLevelFinished) || player._win_main_panel_test)
		{
			viewManager.GotoScreen ("WinMainLevelScreen", GetEffectParam ("WinMainLevelScreen", viewName, 1, SCREEN_FORWARD), winInfo);
			player._win_main_panel_test = false;
		}
		else
		{
			m_CoreController.InitCharacters ();
			float disableTime = m_CoreController.tweenParam.charInitTimeAll + 0.05f;
			GameUtils.WaitForSecondsDo (disableTime, () =>
				{
					m_CoreController.interactable = true;
					CheckConditionEvents();
				});
		}
	}
	
	void OnWinViewBeginClose (int detail)
	{
		// Unsubscribes first so a second begin-close signal cannot run this again. The close
		// handler is declared as null before it is assigned, so the lambda can remove itself.
		winView.onBeginClose.RemoveListener (OnWinViewBeginClose);
		UnityAction<int> winViewClose = null;
		winViewClose = (int d) => {
			winView.onClose.RemoveListener (winViewClose);
			winView = null;
			GameUtils.WaitForFramesDo (8, () => {HandleWinViewClose();});
		};
		bool ifShowPlayground = true;
		Hashtable winOutInParams = null;
		// The checks here mirror those in HandleWinViewClose. Any case that leaves for another
		// screen closes the dialog without showing the playground again; only the plain case loads
		// the next level under the closing dialog.
		if (winInfo.IsAllLevelFinished || player._win_all_panel_test)
		{
			ifShowPlayground = false;
			winOutInParams = GetEffectParam (viewName, "WinSubLevelDialog", 1, SUB_VIEW_CLOSE);
		}
		else if (winInfo.IsNewLevel && winInfo.IsMainLevelFinished)
		{
			ifShowPlayground = false;
			winOutInParams = GetEffectParam (viewName, "WinSubLevelDialog", 1, SUB_VIEW_CLOSE);
		}
		else if (player._win_main_panel_test)
		{
			ifShowPlayground = false;
			winOutInParams = GetEffectParam (viewName, "WinSubLevelDialog", 1, SUB_VIEW_CLOSE);
		}
		else
		{
			InitCurrLevel ();
			winOutInParams = GetEffectParam(viewName, "WinSubLevelDialog", SUB_VIEW_CLOSE);
		}
		winView.onClose.AddListener (winViewClose);
		CloseView (winView, ifShowPlayground, winOutInParams);
	}

	void OnDailyWinBeginClose (int detail)
	{
		winDailyView.onBeginClose.RemoveListener (OnDailyWinBeginClose);
		UnityAction<int> winDailyViewClose = null;
		winDailyViewClose = (int d) => {
			winDailyView.onClose.RemoveListener (winDailyViewClose);
			TrackLevelEnd ();
			viewManager.GotoScreen ("HomeScreen", GetEffectParam ("HomeScreen", viewName, 1, SCREEN_BACK), null);
			winDailyView = null;
		};
		winDailyView.onClose.AddListener (winDailyViewClose);
		CloseView (winDailyView, true, GetEffectParam(viewName, "FinishDailyDialog", 1, SUB_VIEW_CLOSE));
	}

	void OnFetchedWinBeginClose (int detail)
	{
		winFetchedView.onBeginClose.RemoveListener (OnFetchedWinBeginClose);
		UnityAction<int> winFetchedViewClose = null;
		winFetchedViewClose = (int d) => {
			winFetchedView.onClose.RemoveListener (winFetchedViewClose);
			TrackLevelEnd ();
			// A detail of 1 goes to the puzzle-creation screen and any other value goes home;
			// BtnBack always passes 0 here.
			if (detail == 1)
			{
				viewManager.GotoScreen ("CreatePuzzleScreen", GetEffectParam ("CreatePuzzleScreen", viewName, 1, SCREEN_FORWARD), null);
			}
			else
			{
				viewManager.GotoScreen ("HomeScreen", GetEffectParam ("HomeScreen", viewName, 1, SCREEN_BACK), null);
			}
			winFetchedView = null;
		};
		winFetchedView.onClose.AddListener (winFetchedViewClose);
		CloseView (winFetchedView, true, GetEffectParam(viewName, "FinishCreatePuzzleDialog", 1, SUB_VIEW_CLOSE));
	}

	void TrackLevelEnd ()
	{
		if (m_CoreController.gameMode == GameMode.Normal)
		{
			AY_GTA.TrackeventLevelEnd (2, player.SelectedMainLevel, m_CoreController.TryPressCount, player.SelectedLevel);
		}
		else if (m_CoreController.gameMode == GameMode.Daily)
		{
			AY_GTA.TrackeventLevelEnd (2, m_CoreController.levelInfo.mapSize, m_CoreController.TryPressCount, 0);
		}
		else if (m_CoreController.gameMode == GameMode.Fetched)
		{
			AY_GTA.TrackeventLevelEnd (2, m_CoreController.levelInfo.mapSize, m_CoreController.TryPressCount, 0);
		}
	}

	/// <summary>
	/// Blocks input, records the win with the player for the current mode, and opens the matching
	/// dialog. The dialog is stored in that mode's field, and that field makes the corresponding
	/// Is*WinState return true.
	/// </summary>
	void OnLevelUp ()
	{
		m_CoreController.interactable = false;
		if (m_CoreController.gameMode == GameMode.Normal)
		{
			winInfo = player.HandleNormalLevelUp (m_CoreController.TryPressCount, 4f);
			winView = AddView(AY_ViewType.Dialog, "WinSubLevelDialog", GetEffectParam ("WinSubLevelDialog", viewName, SUB_VIEW_OPEN), winInfo) as AY_DialogView;
			winView.SetIgnoreParentInteractable (true);
			winView.onBeginClose.AddListener (OnWinViewBeginClose);
		}
		else if (m_CoreController.gameMode == GameMode.Daily)
		{
			winInfo = player.HandleDailyLevelWin (m_CoreController.level, m_CoreController.levelInfo.mapSize, m_CoreController.TryPressCount);
			winDailyView = AddView (AY_ViewType.Dialog, "FinishDailyDialog", GetEffectParam ("FinishDailyDialog", viewName, SUB_VIEW_OPEN), winInfo) as AY_DialogView;
			winDailyView.SetIgnoreParentInteractable (true);
			winDailyView.onBeginClose.AddListener (OnDailyWinBeginClose);
		}
		else if (m_CoreController.gameMode == GameMode.Fetched)
		{
			winInfo = player.HandleFetchedLevelWin (m_CoreController.levelInfo.mapSize, m_CoreController.TryPressCount);
			winFetchedView = AddView (AY_ViewType.Dialog, "FinishCreatePuzzleDialog", GetEffectParam ("FinishCreatePuzzleDialog", viewName, SUB_VIEW_OPEN), winInfo) as AY_DialogView;
			winFetchedView.SetIgnoreParentInteractable (true);
			winFetchedView.onBeginClose.AddListener (OnFetchedWinBeginClose);
		}
	}

	void HandleBack ()
	{
		TrackLevelEnd ();
		if (m_CoreController.gameMode == GameMode.Normal)
		{
			viewManager.GotoScreen ("SubLevelScreen", GetEffectParam ("SubLevelScreen", viewName, SCREEN_BACK), null);
		}
		else if (m_CoreController.gameMode == GameMode.Daily)
		{
			viewManager.GotoScreen ("HomeScreen", GetEffectParam ("HomeScreen", viewName, SCREEN_BACK), null);
		}
		else if (m_CoreController.gameMode == GameMode.Fetched)
		{
			viewManager.GotoScreenBack ("HomeScreen", GetEffectParam ("HomeScreen", viewName, SCREEN_BACK));
		}
	}
	
	/// <summary>
	/// Back is handled for the first matching case in this order: the normal win dialog, the daily
	/// dialog, the fetched dialog, then leaving the level. The closing flag stops a second back
	/// press from closing the normal win dialog twice. The click sound plays only if one of these
	/// cases acted.
	/// </summary>
	void BtnBack()
	{
		bool ifBackBtnClick = false;
		if (IsWinState () && winView.interactable && !winView.closing)
		{
			winView.closing = true;
			winView.onBeginClose.Invoke (1);
			ifBackBtnClick = true;
		}
		else if (IsDailyWinState () && winDailyView.interactable)
		{
			winDailyView.onBeginClose.Invoke (0);
			ifBackBtnClick = true;
		}
		else if (IsFetchedWinState () && winFetchedView.interactable)
		{
			winFetchedView.onBeginClose.Invoke (0);
			ifBackBtnClick = true;
		}
		else if (m_CoreController.interactable && !m_CoreController.IsAllAnswerRight ())
		{
			ifBackBtnClick = true;
			HandleBack ();
		}
		if (ifBackBtnClick)
		{
			AY_AudioMgr.PlaySound (btnClickAudio);
		}
	}

	#region Conditional Events
	bool EventNotificationRequestPop ()
	{
		// Returns true only when no local notification is registered.
		if (AY_Notification.IsLocalRegistered () > 0)
		{
			return false;
		}
		return true;
	}

	public bool EventFirstHTP ()
	{
		AY_GTA.TrackeventTutorialView("howtoplay", "autohowtoplay");
		viewManager.PopupDialogByDef ("HowToPlayDialog");
		return true;
	}

	bool EventSwipeMention ()
	{
		AY_GTA.TrackeventTutorialView("howtoswipe", "autoswipe");
		viewManager.PopupDialogByDef ("SwipeDialog");
		return true;
	}

	bool EventSizeMention ()
	{
		// Applies only to a new level while the player's top progress is main level 3, sub-level
		// 1. In every other case it returns false and shows nothing.
		if (m_CoreController.isNewLevel && player.TopMainLevel == 3 && player.TopSubLevel == 1)
		{
			viewManager.PopupDialogByDef ("SizeMentionDialog");
			return true;
		}
		return false;
	}

	bool EventStuckMention ()
	{
		AY_GTA.TrackeventTutorialView("tipstoreset", "getstuck");
		// Without a bar object, the stuck message falls back to a standard message box.
		if (m_StackMentionBar == null)
		{
			AY_ViewManager.ShowMessage ("Stuck", AY_Localization.GetText ("StuckBar"));
		}
		else
		{
			m_StackMentionBar.SetActive (true);
			AY_Tween.UGUIFadeFrom (m_StackMentionBar, AY_Tween.Hash ("alpha", 0, "time", 0.5f, "easetype", AY_Tween.EaseType.linear));
			this.StartCoroutine (AutoCloseStackMentionBar ());
		}
		return true;
	}

	/// <summary>
	/// Keeps the bar up for 7 s, fades it out over 0.5 s, then waits 0.6 s so the fade has ended
	/// before deactivating it.
	/// </summary>
	IEnumerator AutoCloseStackMentionBar ()
	{
		yield return new WaitForSeconds (7.0f);
		AY_Tween.UGUIFadeTo (m_StackMentionBar, AY_Tween.Hash ("alpha", 0, "time", 0.5f, "easetype", AY_Tween.EaseType.linear));
		yield return new WaitForSeconds (0.6f);
		m_StackMentionBar.SetActive (false);
	}
	#endregion

	/// <summary>
	/// Destroys the particle object once one run of its duration has elapsed.
	/// </summary>
	IEnumerator DestroyParticleOnComplete (ParticleSystem particle)
	{
		yield return new WaitForSeconds (particle.duration);
		particle.Stop ();
		Object.DestroyObject (particle.gameObject);
	}

	/// <summary>
	/// Uses the world-corner order bottom-left, top-left, top-right, bottom-right, taking the width
	/// from corners 0 and 2 and the height from corners 0 and 1. For example, x values of 10 and 50
	/// give a half-width of 20.
	/// </summary>
	Vector2 GetLetterHalfSize (RectTransform trans)
	{
		Vector3[] corners = new Vector3[4];
		trans.GetWorldCorners (corners);
		
		float minLetterX = Mathf.Min (corners[0].x, corners[2].x);
		float maxLetterX = Mathf.Max (corners[0].x, corners[2].x);
		float minLetterY = Mathf.Min (corners[0].y, corners[1].y);
		float maxLetterY = Mathf.Max (corners[0].y, corners[1].y);
		return new Vector2 ((maxLetterX - minLetterX) / 2, (maxLetterY - minLetterY) / 2);
	}

	/// <summary>
	/// Places the effect on the answer box for the revealed letter, at z -1 on this screen's
	/// transform, and schedules its cleanup. Nothing happens when no particle prefab is set.
	/// </summary>
	void OnLetterRevealed (string word, int letterIdx)
	{
		if (m_RevealLetterParticle != null)
		{
			List<AnswerBox> letterBoxes = m_CoreController.WordToAnswerBoxes (word);
			GameObject part = Instantiate (m_RevealLetterParticle);
			part.transform.SetParent (transform);
			part.transform.position = new Vector3 (letterBoxes[letterIdx].transform.position.x, letterBoxes[letterIdx].transform.position.y, -1.0f);
			part.transform.localScale = Vector3.one;
			ParticleSystem particle = part.GetComponent<ParticleSystem> ();
			this.StartCoroutine (DestroyParticleOnComplete (particle));
		}
	}
}
