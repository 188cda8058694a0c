using UnityEngine;
using RalbeVex.Public;

/// <summary>
/// The player's progress: the level selected to play, the top level reached ("apprecorder"/"Level", one-based),
/// per-level hint use, tips already shown, the daily puzzle and the fetched puzzle.
/// </summary>
public class Player
{
	public class LevelWinInfo
	{
		public int SelectedMainLevel;
		public int SelectedSubLevel;
		public bool IsNewLevel;
		public bool IsMainLevelFinished;
		public bool IsAllLevelFinished;
		public bool HasMainLevelReward;
	}

	public LevelInfo fetchedPuzzle;
	public string fetchedPuzzleID = string.Empty;
	public int fetchedPuzzleID_Base10;
	public bool _win_main_panel_test;
	public bool _win_all_panel_test;

	private int selectedMainLevel;
	private int selectedSubLevel;

	private LevelMgr levelMgr
	{
		get { return GameApp.levelMgr; }
	}

	public Player()
	{
		selectedMainLevel = TopMainLevel;
		selectedSubLevel = Mathf.Clamp(TopSubLevel, 1, levelMgr.packs[TopMainLevel - 1].levelCount);
	}

	public int SelectedMainLevel
	{
		get { return selectedMainLevel; }
		set { selectedMainLevel = value; }
	}

	public int SelectedSubLevel
	{
		get { return selectedSubLevel; }
		set { selectedSubLevel = value; }
	}

	public int SelectedLevel
	{
		get { return levelMgr.ConvertToLevel(selectedMainLevel, selectedSubLevel); }
	}

	public int TopLevel
	{
		get { return AY_Data.GetInt("apprecorder", "Level", 1); }
		set { AY_Data.SetInt("apprecorder", "Level", value, true); }
	}

	public int TopMainLevel
	{
		get
		{
			int pack, sub;
			levelMgr.ConvertToPackAndSubLevel(TopLevel, out pack, out sub);
			return pack;
		}
	}

	public int TopSubLevel
	{
		get
		{
			int pack, sub;
			levelMgr.ConvertToPackAndSubLevel(TopLevel, out pack, out sub);
			return sub;
		}
	}

	public bool IsNewLevel()
	{
		return SelectedLevel >= TopLevel;
	}

	/// <summary>
	/// A new level raises TopLevel, and the first finish of a pack grants the "levelup_reward" hints; the
	/// selection moves on to the next level.
	/// </summary>
	public LevelWinInfo HandleNormalLevelUp(int tryCount, float rewardDelay)
	{
		LevelWinInfo info = new LevelWinInfo();
		info.SelectedMainLevel = selectedMainLevel;
		info.SelectedSubLevel = selectedSubLevel;
		info.IsNewLevel = IsNewLevel();
		info.IsMainLevelFinished = selectedSubLevel >= levelMgr.packs[selectedMainLevel - 1].levelCount;
		info.IsAllLevelFinished = SelectedLevel >= levelMgr.levelCount;
		info.HasMainLevelReward = info.IsNewLevel && info.IsMainLevelFinished;
		int level = SelectedLevel;
		AY_GTA.TrackeventLevelEnd(1, selectedMainLevel, tryCount, level);
		if (info.IsNewLevel)
		{
			TopLevel = level + 1;
		}
		if (info.HasMainLevelReward)
		{
			int reward = AY_Data.GetInt("appparams", "levelup_reward", ParamsUtils.GetDefault<int>("levelup_reward"));
			HintMgr.IncreaseHint(reward, 2, reward + "_levelup", rewardDelay);
		}
		if (level < levelMgr.levelCount)
		{
			levelMgr.ConvertToPackAndSubLevel(level + 1, out selectedMainLevel, out selectedSubLevel);
		}
		return info;
	}

	public LevelWinInfo HandleDailyLevelWin(int level, int mapSize, int tryCount)
	{
		AY_GTA.TrackeventLevelEnd(1, mapSize, tryCount, 990000 + level);
		LevelWinInfo info = new LevelWinInfo();
		info.IsNewLevel = true;
		return info;
	}

	public LevelWinInfo HandleFetchedLevelWin(int mapSize, int tryCount)
	{
		AY_GTA.TrackeventLevelEnd(1, mapSize, tryCount, -fetchedPuzzleID_Base10);
		LevelWinInfo info = new LevelWinInfo();
		info.IsNewLevel = true;
		return info;
	}

	/// <summary>
	/// The key the hint use of the level being played is kept under: its number, "d" + the daily number, or "f" + the puzzle code.
	/// </summary>
	private string HintUseKey(int level)
	{
		if (GameApp.Mode == GameMode.Daily)
		{
			return "d" + level;
		}
		if (GameApp.Mode == GameMode.Fetched)
		{
			return "f" + fetchedPuzzleID;
		}
		return level.ToString();
	}

	public void HintUsedInCurrentLevel()
	{
		int level = GameApp.Mode == GameMode.Daily ? levelMgr.CurrentDailyLevel : SelectedLevel;
		string key = HintUseKey(level);
		AY_Data.SetInt("hintuserecorder", key, AY_Data.GetInt("hintuserecorder", key, 0) + 1, true);
	}

	public void HintGetLevelUsedCount(int level, out bool isDaily, out int count)
	{
		isDaily = GameApp.Mode == GameMode.Daily;
		count = AY_Data.GetInt("hintuserecorder", HintUseKey(level), 0);
	}

	public void HintGetLevelUsedCount(int pack, int sub, out bool passed, out int count)
	{
		int level = levelMgr.ConvertToLevel(pack, sub);
		passed = level < TopLevel;
		count = AY_Data.GetInt("hintuserecorder", level.ToString(), 0);
	}

	/// <summary>
	/// Runs a tip once per key: it is remembered once it returns true.
	/// </summary>
	public void ConditionEvent(string key, System.Func<bool> tip)
	{
		if (!AY_Data.GetBool("conditionrecorder", key) && tip())
		{
			AY_Data.SetBool("conditionrecorder", key, true, true);
		}
	}

	/// <summary>
	/// Puts a stored progress outside 1..levelCount+1 back in range.
	/// </summary>
	public void TryFixProcess()
	{
		int top = Mathf.Clamp(TopLevel, 1, levelMgr.levelCount + 1);
		if (top != TopLevel)
		{
			TopLevel = top;
		}
	}

	/// <summary>
	/// 0: no daily puzzle, 1: today's is open, 2: today's is solved.
	/// </summary>
	public int GetDailyLevelState()
	{
		if (!levelMgr.IsReasonableDailyLevel)
		{
			return 0;
		}
		return levelMgr.IsEffectiveDailyLevel ? 1 : 2;
	}

	public void SaveDailyTopReachedLevel()
	{
		if (levelMgr.IsReasonableDailyLevel && levelMgr.CurrentDailyLevel > AY_Data.GetInt("apprecorder", "DailyTop", 0))
		{
			AY_Data.SetInt("apprecorder", "DailyTop", levelMgr.CurrentDailyLevel, true);
		}
	}
}
