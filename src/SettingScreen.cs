/*
 * Settings screen that applies the sound toggle and shows the version text. It shows or hides a
 * support-code button from app parameters and keeps the logout button in step with the Facebook
 * connection. It routes button taps to other screens, dialogs and helpers. A run of rapid taps on
 * one button reveals CheatBtn for the rest of the session.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using RalbeVex.Public;
using SYVORIX.UIFrame;

public class SettingScreen : AY_ScreenView
{
	
	public GameObject CheatBtn;
	public GameObject LogoutBtn;
	public AY_Toggle SoundToggle;
	public GameObject supportCodeBtn;


	/// <summary>
	/// Static, so once cheat mode opens it stays open for every later SettingScreen in the same
	/// run. DealCheat then does nothing.
	/// </summary>
	static bool ifCheat = false;

	public Text VerText;
	
	private int cheatCount = 0;

	private float timer = 0f;
	
	public int ShowCheatClickCount = 30;


	public override void OnInit()
	{
		base.OnInit();
		
		AY_ViewUtil.TransformFullParent(rectTransform);

		// The button is visible only when "support_code_btn" in appparams is above 0; the default
		// of 0 hides it.
		supportCodeBtn.SetActive(AY_Data.GetInt("appparams", "support_code_btn", 0) > 0);

		SetCheatMode();
		if (VerText != null)
		{
			VerText.text = string.Format(AY_Localization.GetText("SettingVer", null), AY_Data.GetString("appcfg", "ver_string", string.Empty));
		}
		
		// A toggle that is on means sound plays, so its state is the inverse of soundMute.
		SoundToggle.isOn = !AY_AudioMgr.soundMute;
		SoundToggle.onClick.AddListener(OnSoundToggleClick);
		// The logout button is set from the current connection state here. After that, the connect
		// and disconnect events keep it current.
		SetLogoutByConnected();
		FBHelper.onFBConnect.AddListener(OnFBConnect);
		FBHelper.onFBDisconnect.AddListener(OnFBDisconnect);
	}

	public override void OnUnload()
	{
		FBHelper.onFBConnect.RemoveListener(OnFBConnect);
		FBHelper.onFBDisconnect.RemoveListener(OnFBDisconnect);
		
		base.OnUnload();
	}

	protected override void InitButton()
	{
		BtnActions.Add("btn_OutSetting", BtnOutSetting);

		BtnActions.Add("btn_Cheat", BtnCheat);

        BtnActions.Add("btn_HTPSetting", BtnHowToPlay);

        BtnActions.Add("btn_Invite", BtnInvite);

        BtnActions.Add("btn_ToAppConfig", BtnToAppConfig);

        BtnActions.Add("btn_Support", BtnSupport);

        BtnActions.Add("btn_Redeem", BtnRedeem);
        
        BtnActions.Add("btn_Logout", BtnLogout);

        BtnActions.Add("btn_CheatDialog", BtnCheatDialog);

        BtnActions.Add("btn_AndroidBack", BtnOutSetting);

		base.InitButton();
	}
	
	void OnFBConnect()
	{
		if (LogoutBtn != null)
		{
			LogoutBtn.SetActive(true);
		}
	}
	
	void OnFBDisconnect()
	{
		if (LogoutBtn != null)
		{
			LogoutBtn.SetActive(false);
		}
	}
	
	void SetLogoutByConnected()
	{
		if (FBHelper.FBConnector.CheckConnectedAndReach())
		{
			OnFBConnect();
		}
		else
		{
			OnFBDisconnect();
		}
	}

	void OnSoundToggleClick(string name)
	{
		// The click sound plays only when the change leaves sound unmuted, so turning sound off is
		// silent.
		AY_AudioMgr.soundMute = !SoundToggle.isOn;
		if (!AY_AudioMgr.soundMute)
		{
			AY_AudioMgr.PlaySound("OnButtonClick");
		}
	}

	void BtnOutSetting()
	{

		viewManager.GotoScreen("HomeScreen", GetEffectParam("HomeScreen", viewName, SCREEN_FORWARD), null);

	}

	void BtnCheat()
	{
		DealCheat();
	}

	void BtnHowToPlay()
	{
		AY_GTA.TrackeventTutorialView("howtoplay", "btn_HTPSetting");
		viewManager.PopupDialogByDef("HowToPlayDialog", null);
	}

	static void BtnInvite()
	{
        FBHelper.ShowInviteDlg();
	}

	static void BtnToAppConfig()
	{
        RateHelper.HandleRateBtnClicked("btn_ToAppConfig");
	}

	void BtnSupport()
	{
		AY_WebView.ShowSupport();
	}

	void BtnRedeem()
	{
		SetDisable();
		// This opens RedeemScreen with GotoScreenBack; RedeemScreen returns here with
		// GotoScreenForward.
		AY_ViewManager.main.GotoScreenBack("RedeemScreen", null);
	}

	void BtnSendEmailConfig()
	{
		AY_RalbeVex.SendSupportMail();
	}


	void BtnLogout()
	{
		viewManager.PopupDialogByDef("LogoutDialog", null);
	}

	void BtnCheatDialog()
	{
		viewManager.PopupDialogByDef("CheatDialog", null);
	}

	/// <summary>
	/// CheatBtn appears after ShowCheatClickCount taps that all fall within 15 seconds of the first
	/// tap. timer is set only on that first tap. A tap more than 15 seconds later resets cheatCount
	/// to 0 without being counted, so the next tap starts a new window. With the default of 30,
	/// taps 2 through 30 must all land within 15 seconds of tap 1.
	/// </summary>
	void DealCheat()
	{
		if (!ifCheat)
		{
			if (cheatCount == 0)
			{
				cheatCount++;
				timer = Time.time;
			}
			else
			{
				if ((Time.time - timer <= 15) && (Time.time - timer >= 0))
				{
					cheatCount++;
				}
				else
				{
					cheatCount = 0;
				}
			}

			if (cheatCount >= ShowCheatClickCount)
			{
				ifCheat = true;
				SetCheatMode();
			}
		}

	}

	void SetCheatMode()
	{
		if (ifCheat)
		{
			OpenCheatMode();
		}
		else
		{
			CloseCheatMode();
		}
	}

	void CloseCheatMode()
	{
		if (CheatBtn != null)
		{
			CheatBtn.SetActive(false);
		}
	}

	void OpenCheatMode()
	{
		if (CheatBtn != null)
		{
			CheatBtn.SetActive(true);
		}
	}

}
