using RalbeVex.Public;
using SimpleJSON;
using SYVORIX.UIFrame;

/// <summary>
/// Asks for a puzzle code, fetches that puzzle from the server and plays it; an unknown code shows a message.
/// </summary>
public class FetchPuzzleDialog : AY_DialogView
{
	public SimpleInput m_CodeInput;

	protected override void InitButton()
	{
		BtnActions.Add("btn_Fetch", BtnFetch);
		base.InitButton();
	}

	public override void OnEnterEnd()
	{
		base.OnEnterEnd();
		m_CodeInput.ActivateInputField();
	}

	void BtnFetch()
	{
		string code = m_CodeInput.text.Trim().ToUpperInvariant();
		if (code.Length == 0)
		{
			return;
		}
		SetDisable();
		AY_Puzzle.FetchPuzzle(code, (string json) =>
		{
			// The answer is dropped if the dialog was closed meanwhile.
			if (this == null)
			{
				return;
			}
			SetEnable();
			LevelInfo level = new LevelInfo();
			level.FromJson(JSONNode.Parse(json));
			if (!level.isExist)
			{
				AY_ViewManager.ShowMessage("FetchFailed", AY_Localization.GetText("FindPuzzle2"));
				return;
			}
			GameApp.player.fetchedPuzzleID = code;
			GameApp.player.fetchedPuzzleID_Base10 = Base36ToInt(code);
			GameApp.player.fetchedPuzzle = level;
			GameApp.Mode = GameMode.Fetched;
			viewManager.GotoScreenForward("PlayGroundScreen", GetEffectParam("PlayGroundScreen", "HomeScreen", SCREEN_FORWARD));
		});
	}

	/// <summary>
	/// The code read as a base-36 number, e.g. "100" gives 1296.
	/// </summary>
	static int Base36ToInt(string code)
	{
		int n = 0;
		foreach (char c in code)
		{
			n = n * 36 + "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ".IndexOf(c);
		}
		return n;
	}
}

/// <summary>
/// Shown when a fetched puzzle is won: close goes home (detail 0), create opens the puzzle maker (detail 1).
/// </summary>
public class FinishCreatePuzzleDialog : AY_DialogView
{
	protected override void InitButton()
	{
		BtnActions.Add("btn_Create", () => CloseWithDetail(1));
		base.InitButton();
	}
}
