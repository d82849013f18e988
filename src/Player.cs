using System;
using System.Globalization;
using AYUI.UIFrame;
using RalbeVex.Public;
using SimpleJSON;
using UnityEngine;

// The player's progress: the next main level to play ("apprecorder"/"Level"), the selection,
// daily progress, level records and condition events.
public class Player
{
	public class LevelWinInfo
	{
		public bool IsNewLevel;
		public bool IsMainLevelFinished;
		public bool IsAllLevelFinished;
	}

	public bool _onekey_test;
	public bool _win_all_panel_test;
	public bool _win_main_panel_test;
	public bool _non_invitable_friends_test;

	public LevelInfo fetchedPuzzle;
	public string fetchedPuzzleID;

	int selectedDailyLevel;

	LevelMgr levelMgr
	{
		get { return GameApp.levelMgr; }
	}

	// The game passes no reset and no callback: only the saved progress is checked.
	public void InitData(bool reset, Action onDone)
	{
		TryFixProcess();
	}

	public int TopLevel
	{
		get { return AY_Data.GetInt("apprecorder", "Level", 1); }
		set { AY_Data.SetInt("apprecorder", "Level", value, true); }
	}

	// TopLevel within the levels (the last level once all are solved).
	int TopPlayable
	{
		get { return Mathf.Clamp(TopLevel, 1, levelMgr.levelCount); }
	}

	public int TopMainLevel
	{
		get { return levelMgr.ConvertToPack(TopPlayable); }
	}

	public int TopSubLevel
	{
		get { return TopPlayable - levelMgr.packs[TopMainLevel - 1].firstLevel + 1; }
	}

	public int SelectedLevel
	{
		get { return Mathf.Clamp(AY_Data.GetInt("apprecorder", "SelectedLevel", TopLevel), 1, levelMgr.levelCount); }
		set { AY_Data.SetInt("apprecorder", "SelectedLevel", value, true); }
	}

	// Selecting a pack selects the top level when it lies in the pack, else the pack's first level.
	public int SelectedMainLevel
	{
		get { return levelMgr.ConvertToPack(SelectedLevel); }
		set { SelectedLevel = TopMainLevel == value ? TopPlayable : levelMgr.packs[value - 1].firstLevel; }
	}

	public int SelectedSubLevel
	{
		get { return SelectedLevel - levelMgr.packs[SelectedMainLevel - 1].firstLevel + 1; }
	}

	public void TryFixProcess()
	{
		TopLevel = Mathf.Clamp(TopLevel, 1, levelMgr.levelCount + 1);
		SelectedLevel = Mathf.Min(SelectedLevel, TopPlayable);
	}

	public LevelWinInfo HandleNormalLevelUp(int swipes, float value)
	{
		int level = SelectedLevel;
		PackInfo pack = levelMgr.packs[levelMgr.ConvertToPack(level) - 1];
		LevelWinInfo info = new LevelWinInfo();
		info.IsNewLevel = level >= TopLevel;
		info.IsMainLevelFinished = level == pack.firstLevel + pack.levelCount - 1;
		info.IsAllLevelFinished = level == levelMgr.levelCount;
		if (info.IsNewLevel) TopLevel = level + 1;
		SelectedLevel = Mathf.Min(level + 1, levelMgr.levelCount);
		return info;
	}

	public int SelectedDailyLevel
	{
		get { return selectedDailyLevel > 0 ? selectedDailyLevel : levelMgr.CurrentDailyLevel; }
		set { selectedDailyLevel = value; }
	}

	public int DailyTopReachedLevel
	{
		get { return AY_Data.GetInt("dailyrecorder", "TopReached", 0); }
	}

	// Called on entering the daily puzzle: the first entry fixes the day daily levels count from.
	public void SaveDailyTopReachedLevel()
	{
		if (!AY_Data.HasKey("dailyrecorder", "FirstDay"))
			AY_Data.SetString("dailyrecorder", "FirstDay", DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), true);
		if (levelMgr.IsEffectiveDailyLevel && levelMgr.CurrentDailyLevel > DailyTopReachedLevel)
			AY_Data.SetInt("dailyrecorder", "TopReached", levelMgr.CurrentDailyLevel, true);
	}

	// 0 a new daily level is waiting, 1 the waiting one was entered before, 2 the next one opens
	// later, 3 every daily level is solved.
	public int GetDailyLevelState()
	{
		int level = levelMgr.CurrentDailyLevel;
		if (level > levelMgr.dailyLevelCount) return 3;
		if (!levelMgr.IsEffectiveDailyLevel) return 2;
		return level > DailyTopReachedLevel ? 0 : 1;
	}

	public LevelWinInfo HandleDailyLevelWin(int level, int mapSize, int swipes)
	{
		LevelWinInfo info = new LevelWinInfo();
		info.IsNewLevel = !levelMgr.IsDailySolved(level);
		if (info.IsNewLevel)
		{
			AY_Data.SetBool("dailyrecorder", "Daily" + level + "Solved", true, true);
			int hints = AY_Data.GetInt("appparams", "dp_reward_hint", ParamsUtils.GetDefault<int>("dp_reward_hint"));
			if (hints > 0) HintMgr.IncreaseHint(hints, 2, hints + "_0");
		}
		return info;
	}

	public LevelWinInfo HandleFetchedLevelWin(int mapSize, int swipes)
	{
		LevelWinInfo info = new LevelWinInfo();
		info.IsNewLevel = !AY_Data.GetBool("fetchedrecorder", fetchedPuzzleID + "Solved", false);
		AY_Data.SetBool("fetchedrecorder", fetchedPuzzleID + "Solved", true, true);
		return info;
	}

	// The code read as a base-36 number (capped at int.MaxValue).
	public int fetchedPuzzleID_Base10
	{
		get
		{
			long v = 0;
			foreach (char c in (fetchedPuzzleID ?? string.Empty).ToUpperInvariant())
			{
				int d = char.IsDigit(c) ? c - '0' : (c >= 'A' && c <= 'Z' ? c - 'A' + 10 : -1);
				if (d < 0) continue;
				v = Math.Min(v * 36 + d, int.MaxValue);
			}
			return (int)v;
		}
	}

	static string RecordCategory(GameMode mode)
	{
		return mode == GameMode.Main ? "hintrecorder" : mode == GameMode.Daily ? "dailyhintrecorder" : "fetchedrecorder";
	}

	// The saved record, or a fresh one when none fits the level.
	public LevelRecord LoadLevelRecord(GameMode mode, string id, LevelInfo info)
	{
		LevelRecord r = LevelRecord.Parse(AY_Data.GetString(RecordCategory(mode), id, string.Empty));
		LevelRecord fresh = new LevelRecord(info);
		return (r != null && r.revealed.Length == fresh.revealed.Length) ? r : fresh;
	}

	public void SaveLevelRecord(GameMode mode, string id, LevelRecord record)
	{
		AY_Data.SetString(RecordCategory(mode), id, record.ToString(), true);
	}

	// Flags only: the game reads and writes bools.
	public T GetMeData<T>(string cat, string key, T def = default(T))
	{
		return (T)(object)AY_Data.GetBool(cat, key, (bool)(object)def);
	}

	public void SetMeData<T>(string cat, string key, T value)
	{
		AY_Data.SetBool(cat, key, (bool)(object)value, true);
	}

	// Runs handler while the event isn't recorded and TopLevel has reached the event's level
	// (gameparams "condition_events": {name: {"level": n, "dialog": view}}); a true answer records
	// the event and opens its dialog.
	public void ConditionEvent(string name, Func<bool> handler)
	{
		if (AY_Data.GetBool("eventrecorder", name, false)) return;
		JSONNode events = AY_Data.GetJsonNode("gameparams", "condition_events");
		JSONNode ev = events != null ? events[name] : null;
		if (ev != null && ev["level"] != null && TopLevel < ev["level"].AsInt) return;
		if (!handler()) return;
		AY_Data.SetBool("eventrecorder", name, true, true);
		if (ev != null && ev["dialog"] != null && ev["dialog"].Value != string.Empty)
			AY_ViewManager.main.PopupDialogByDef(ev["dialog"].Value);
	}
}
