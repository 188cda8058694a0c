/*
 * Lists the packs grouped into boards. Each entry rebuilds boards by grouping pack indices by
 * group name in first-seen order. It then adds one grid item per board, holding a Hashtable per
 * pack (info, icon, lock state, progress), and can add a closing coming soon item. A click maps
 * the board and position back through boards to the 1-based pack number, stores it as
 * SelectedMainLevel and opens the sub level screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RalbeVex.Public;
using SYVORIX;
using SYVORIX.AY_Properties;
using SYVORIX.UIFrame;

/// <summary>
/// The packs grouped in boards (a group name per pack in the level data), each board listing its packs.
/// </summary>
public class PackWithBoardScreen : AY_ScreenView
{
	[SerializeField] private AY_GridView m_gridView;
	[SerializeField] private bool m_HasComingSoon = true;
	/// <summary>
	/// boards[b] holds the 0-based pack indices of group b in pack order; OnPackItemClick indexes
	/// into it, so it must match the items added last.
	/// </summary>
	private List<List<int>> boards = new List<List<int>>();

	public override void OnInit()
	{
		base.OnInit();
		m_gridView.Init();
	}

	public override void OnEnterBegin()
	{
		base.OnEnterBegin();
		Player player = GameApp.player;
		PackInfo[] packs = GameApp.levelMgr.packs;
		Sprite[] icons = Resources.LoadAll<Sprite>("GameSprite/LevelIcon/");
		boards.Clear();
		List<string> groups = new List<string>();
		for (int i = 0; i < packs.Length; i++)
		{
			if (!groups.Contains(packs[i].group))
			{
				groups.Add(packs[i].group);
				boards.Add(new List<int>());
			}
			// Groups A, B, A give boards [[0,2],[1]].
			boards[groups.IndexOf(packs[i].group)].Add(i);
		}
		for (int b = 0; b < boards.Count; b++)
		{
			Hashtable[] args = new Hashtable[boards[b].Count];
			for (int j = 0; j < args.Length; j++)
			{
				// One-based, like TopMainLevel it is compared with; the arrays are read at pack -
				// 1.
				int pack = boards[b][j] + 1;
				Hashtable arg = new Hashtable();
				arg["packInfo"] = packs[pack - 1];
				arg["icon"] = icons.Length > pack - 1 ? icons[pack - 1] : null;
				arg["interactable"] = pack <= player.TopMainLevel;
				// TopMainLevel 3 with TopSubLevel 4 gives pack 2 Finish, pack 3 a count of 3, pack
				// 4 Ignore; once TopLevel passes levelCount every pack shows Finish.
				if (pack < player.TopMainLevel || player.TopLevel > GameApp.levelMgr.levelCount)
				{
					arg["process"] = (int)PackProcessStatus.Finish;
				}
				else if (pack > player.TopMainLevel)
				{
					arg["process"] = (int)PackProcessStatus.Ignore;
				}
				else
				{
					arg["process"] = player.TopSubLevel - 1;
				}
				args[j] = arg;
			}
			// A board is unlocked when its first pack is unlocked.
			m_gridView.AddItem(groups[b], null, null, boards[b][0] + 1 <= player.TopMainLevel, args);
		}
		if (m_HasComingSoon)
		{
			m_gridView.AddItem("coming soon", null, null, true);
		}
	}

	public void OnPackItemClick(int board, int pack)
	{
		AY_AudioMgr.PlaySound("OnButtonClick");
		GameApp.player.SelectedMainLevel = boards[board][pack] + 1;
		viewManager.GotoScreen("SubLevelScreen", GetEffectParam("SubLevelScreen", viewName, SCREEN_FORWARD));
	}

	protected override void InitButton()
	{
		BtnActions.Add("btn_Home", BtnHome);
		BtnActions.Add("btn_AndroidBack", BtnHome);
		base.InitButton();
	}

	private void BtnHome()
	{
		viewManager.GotoScreen("HomeScreen", GetEffectParam("HomeScreen", viewName, SCREEN_BACK));
	}
}
