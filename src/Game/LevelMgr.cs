using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using RalbeVex.Public;

public class PackInfo
{
	public string title;
	public string group;
	public Vector2 size;
	public int levelCount;
	public int score;
	public Dictionary<string, string> specTitles = new Dictionary<string, string>();
}

/// <summary>
/// The level data (Resources/Levels): packs of levels numbered from 1 across packs, and the daily table.
/// </summary>
public class LevelMgr
{
	public PackInfo[] packs;
	private JSONNode levels;
	private JSONNode daily;

	public LevelMgr()
	{
		levels = JSONNode.Parse(Resources.Load<TextAsset>("Levels/levels").text);
		TextAsset dailyAsset = Resources.Load<TextAsset>("Levels/levels_daily");
		daily = dailyAsset != null ? JSONNode.Parse(dailyAsset.text) : new JSONObject();
		JSONNode packNodes = levels["packs"];
		packs = new PackInfo[packNodes.Count];
		for (int i = 0; i < packs.Length; i++)
		{
			JSONNode node = packNodes[i];
			PackInfo pack = new PackInfo();
			pack.title = node["title"].Value;
			pack.group = node["group"].Value;
			pack.levelCount = node["levels"].Count;
			int size = node["levels"][0]["size"].AsInt;
			pack.size = new Vector2(size, size);
			foreach (string key in node["specTitles"].Keys)
			{
				pack.specTitles[key] = node["specTitles"][key].Value;
			}
			foreach (JSONNode level in node["levels"].Children)
			{
				pack.score += LevelScore(level);
			}
			packs[i] = pack;
		}
	}

	public int packCount
	{
		get { return packs.Length; }
	}

	public int levelCount
	{
		get
		{
			int count = 0;
			foreach (PackInfo pack in packs)
			{
				count += pack.levelCount;
			}
			return count;
		}
	}

	/// <summary>
	/// "levels": level n counted from 1 across packs; "levels_daily": entry (n-1) modulo the table's length.
	/// </summary>
	public JSONNode GetLevelInfo(string table, int n)
	{
		if (table == "levels_daily")
		{
			JSONNode list = daily["levels"];
			return list[((n - 1) % list.Count + list.Count) % list.Count];
		}
		int pack, sub;
		ConvertToPackAndSubLevel(n, out pack, out sub);
		return levels["packs"][pack - 1]["levels"][sub - 1];
	}

	public string GetMainLevelTitle(int pack)
	{
		return packs[Mathf.Clamp(pack, 1, packs.Length) - 1].title;
	}

	public string GetSpecialMainLevelTitle(string tag, int pack)
	{
		PackInfo info = packs[Mathf.Clamp(pack, 1, packs.Length) - 1];
		string title;
		return info.specTitles.TryGetValue(tag, out title) ? title : info.title;
	}

	public int ConvertToLevel(int pack, int sub)
	{
		int level = sub;
		for (int i = 0; i < pack - 1 && i < packs.Length; i++)
		{
			level += packs[i].levelCount;
		}
		return level;
	}

	/// <summary>
	/// Past the last level gives the last pack with sub level levelCount + 1.
	/// </summary>
	public void ConvertToPackAndSubLevel(int level, out int pack, out int sub)
	{
		pack = 1;
		sub = level;
		while (pack < packs.Length && sub > packs[pack - 1].levelCount)
		{
			sub -= packs[pack - 1].levelCount;
			pack++;
		}
	}

	static int LevelScore(JSONNode level)
	{
		int score = 0;
		foreach (JSONNode word in level["words"].Children)
		{
			score += word.Value.Length;
		}
		return score;
	}

	/// <summary>
	/// The running total of the levels' scores up to and including the level.
	/// </summary>
	public void ScoreGetByLevel(int level, out int score)
	{
		score = 0;
		for (int i = 1; i <= level && i <= levelCount; i++)
		{
			score += LevelScore(GetLevelInfo("levels", i));
		}
	}

	/// <summary>
	/// The running total before and after the level.
	/// </summary>
	public void ScoreGetByLevel(int pack, int sub, out int scoreFrom, out int scoreTo)
	{
		int level = ConvertToLevel(pack, sub);
		ScoreGetByLevel(level - 1, out scoreFrom);
		ScoreGetByLevel(level, out scoreTo);
	}

	public float SolvePercentGet(int level)
	{
		return GetLevelInfo("levels", level)["solved"].AsFloat;
	}

	private System.DateTime DailyStart
	{
		get
		{
			System.DateTime start;
			return System.DateTime.TryParse(daily["start"].Value, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out start) ? start.Date : System.DateTime.MaxValue.Date;
		}
	}

	/// <summary>
	/// The day number since the daily table's start, 1 on the start day.
	/// </summary>
	public int CurrentDailyLevel
	{
		get { return (int)(System.DateTime.Now.Date - DailyStart).TotalDays + 1; }
	}

	public bool IsReasonableDailyLevel
	{
		get { return System.DateTime.Now.Date >= DailyStart && daily["levels"].Count > 0; }
	}

	/// <summary>
	/// Reasonable, and today's daily is not solved yet (its "dailyrecorder" solved flag).
	/// </summary>
	public bool IsEffectiveDailyLevel
	{
		get { return IsReasonableDailyLevel && !AY_Data.GetString("dailyrecorder", CurrentDailyLevel.ToString(), "n").EndsWith("_1"); }
	}
}
