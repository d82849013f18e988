using System;
using System.Collections.Generic;
using System.Globalization;
using RalbeVex.Public;
using SimpleJSON;
using UnityEngine;

// Level data: packs, main levels and daily levels, each a resource category keyed "1", "2", ...
public class LevelMgr
{
	public PackInfo[] packs = new PackInfo[0];
	public int levelCount;
	public int dailyLevelCount;

	public int packCount
	{
		get { return packs.Length; }
	}

	public void Init()
	{
		AY_Data.AddResourceCategory("packs", "Data/packs");
		AY_Data.AddResourceCategory("levels", "Data/levels");
		AY_Data.AddResourceCategory("levels_daily", "Data/levels_daily");
		List<PackInfo> list = new List<PackInfo>();
		levelCount = 0;
		for (int i = 1; AY_Data.HasKey("packs", i.ToString()); i++)
		{
			JSONNode n = AY_Data.GetJsonNode("packs", i.ToString());
			string[] xy = n["size"].Value.Split('-');
			PackInfo p = new PackInfo();
			p.title = n["title"].Value;
			p.size = new Vector2(int.Parse(xy[0]), int.Parse(xy[xy.Length - 1]));
			p.levelCount = n["levels"].AsInt;
			p.score = n["score"].AsInt;
			p.titles = n["titles"];
			p.firstLevel = levelCount + 1;
			levelCount += p.levelCount;
			list.Add(p);
		}
		packs = list.ToArray();
		dailyLevelCount = 0;
		while (AY_Data.HasKey("levels_daily", (dailyLevelCount + 1).ToString())) dailyLevelCount++;
	}

	// The 1-based pack holding a level; levels out of range map to the first or last pack.
	public int ConvertToPack(int level)
	{
		for (int i = 0; i < packs.Length; i++)
			if (level < packs[i].firstLevel + packs[i].levelCount) return i + 1;
		return packs.Length;
	}

	public JSONNode GetLevelInfo(string category, int id)
	{
		return AY_Data.HasKey(category, id.ToString()) ? AY_Data.GetJsonNode(category, id.ToString()) : null;
	}

	public string GetMainLevelTitle(int pack)
	{
		return packs[pack - 1].title;
	}

	public string GetSpecialMainLevelTitle(string tag, int pack)
	{
		JSONNode titles = packs[pack - 1].titles;
		JSONNode t = (titles != null && !string.IsNullOrEmpty(tag)) ? titles[tag] : null;
		return (t != null && t.Value != string.Empty) ? t.Value : GetMainLevelTitle(pack);
	}

	public float SolvePercentGet(int level)
	{
		JSONNode n = GetLevelInfo("levels", level);
		JSONNode s = n != null ? n["solved"] : null;
		return s != null ? s.AsFloat : 0f;
	}

	public bool IsDailySolved(int level)
	{
		return AY_Data.GetBool("dailyrecorder", "Daily" + level + "Solved", false);
	}

	// The first daily level not yet solved (dailyLevelCount + 1 once all are solved).
	public int CurrentDailyLevel
	{
		get
		{
			int level = 1;
			while (level <= dailyLevelCount && IsDailySolved(level)) level++;
			return level;
		}
	}

	// Daily level n opens n - 1 days after the day the player first opened the daily puzzle
	// ("dailyrecorder"/"FirstDay", yyyy-MM-dd; today until it is saved).
	public DateTime DailyOpenTime(int level)
	{
		DateTime first;
		if (!DateTime.TryParseExact(AY_Data.GetString("dailyrecorder", "FirstDay", string.Empty), "yyyy-MM-dd",
				CultureInfo.InvariantCulture, DateTimeStyles.None, out first))
			first = DateTime.Today;
		return first.AddDays(level - 1);
	}

	public bool IsEffectiveDailyLevel
	{
		get
		{
			int level = CurrentDailyLevel;
			return level <= dailyLevelCount && DailyOpenTime(level) <= DateTime.Now;
		}
	}
}
