/*
 * Checks the daily puzzles. The tests cover which daily level is current and whether it is open,
 * given the saved first day and the solved flags. They also cover the win flow with its ad bonus
 * and the countdown to the next puzzle. Dates go into the dailyrecorder store, or its JSON file,
 * as yyyy-MM-dd strings relative to today, which moves the game's days without touching the clock.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using RalbeVex.Public;
using Xunit;

public class DailyTests
{
	/// <summary>
	/// Today shifted by days, in the form FirstDay is stored; Day(-1) is yesterday.
	/// </summary>
	static string Day(int days)
	{
		return DateTime.Today.AddDays(days).ToString("yyyy-MM-dd");
	}

	// Plays daily level 1 (SNOW, FROST) from Home to its win.
	static string WinDaily1(GameHost host)
	{
		return host.Run("tap BtnDailyLevel", "back", "swipe 1,2 0,1 1,0 0,0", "swipe 1,1 2,2 1,2 2,1 2,0", "wait 1");
	}

	[Fact]
	public void DailyLevelsPlayOneADayFromTheFirstDay()
	{
		if (TestGame.Isolate(this)) return;
		string data = TestGame.NewFolder(), server = TestGame.AdServer();
		var host = TestGame.Start(data, server);
		Assert.Contains("DailyBadge: NEW", host.Run("show"));
		Assert.Contains("[PlayGroundScreen > FinishDailyDialog]", WinDaily1(host));
		string shown = host.Run("show");
		Assert.Contains("m_TitleText: Daily Puzzle", shown);
		Assert.Contains("m_BonuesText: +1 hint", shown);
		Assert.Contains("m_HintCountText: 4", shown);
		Assert.DoesNotContain("m_TimeText", shown);
		// The watched ad is stored as Daily2AdWatched, the flag the countdown test writes into the
		// file up front.
		host.Run("tap BtnWatchAd", "wait 3");
		Assert.True(AY_Data.GetBool("dailyrecorder", "Daily2AdWatched", false));
		Assert.Contains("m_TimeText: Next puzzle in", host.Run("show"));
		Assert.Contains("BtnWatchAd is hidden", host.Run("tap BtnWatchAd"));
		Assert.Equal("[HomeScreen]\n", host.Run("tap BtnAfterFinishDaily").Replace("\r", ""));
		Assert.DoesNotContain("DailyBadge", host.Run("show"));
		// The same day, the daily button opens DailyFailedDialog instead of a level.
		Assert.Contains("[HomeScreen > DailyFailedDialog]", host.Run("tap BtnDailyLevel"));
		Assert.Equal(1, AY_Data.GetInt("dailyrecorder", "TopReached", 0));
		// The next day: the saved first day one day earlier.
		string file = Path.Combine(data, "dailyrecorder.json");
		File.WriteAllText(file, File.ReadAllText(file).Replace(Day(0), Day(-1)));
		shown = TestGame.Restart(data, server, "show", "tap BtnDailyLevel", "show");
		Assert.Contains("DailyBadge: NEW", shown);
		Assert.Contains("map 0: C A .", shown);
	}

	[Fact]
	public void CurrentDailyLevelFollowsDaysAndSolvedLevels()
	{
		if (TestGame.Isolate(this)) return;
		TestGame.Start();
		var levels = GameApp.levelMgr;
		// Renders the current level and whether it is open, for example "3 later".
		Func<string> state = () => levels.CurrentDailyLevel + (levels.IsEffectiveDailyLevel ? " open" : " later");
		Assert.Equal("1 open", state());
		// A first day of tomorrow leaves level 1 not yet open.
		AY_Data.SetString("dailyrecorder", "FirstDay", Day(1));
		Assert.Equal("1 later", state());
		AY_Data.SetString("dailyrecorder", "FirstDay", Day(-2));
		AY_Data.SetBool("dailyrecorder", "Daily2Solved", true);
		// Solving level 2 alone doesn't move past an unsolved level 1.
		Assert.Equal("1 open", state());
		AY_Data.SetBool("dailyrecorder", "Daily1Solved", true);
		// With levels 1 and 2 solved, the current level skips ahead to 3; with the first day two
		// days back, it is open.
		Assert.Equal("3 open", state());
		AY_Data.SetString("dailyrecorder", "FirstDay", Day(-1));
		// With the first day only yesterday, level 3 isn't open yet.
		Assert.Equal("3 later", state());
		AY_Data.SetBool("dailyrecorder", "Daily3Solved", true);
		AY_Data.SetBool("dailyrecorder", "Daily4Solved", true);
		AY_Data.SetString("dailyrecorder", "FirstDay", Day(-9));
		Assert.Equal("5 later", state());
	}

	[Fact]
	public void CountdownShowsTheTimeToTheNextDailyLevelAndFalls()
	{
		if (TestGame.Isolate(this)) return;
		string data = TestGame.NewFolder();
		// With the ad already watched, the finish dialog shows the countdown straight after the
		// win, as it does after BtnWatchAd in the first test.
		File.WriteAllText(Path.Combine(data, "dailyrecorder.json"), "{\"Daily2AdWatched\":true}");
		var host = TestGame.Start(data);
		WinDaily1(host);
		Func<double> shown = () => TimeSpan.Parse(Regex.Match(host.Run("show"), @"Next puzzle in (\d\d:\d\d:\d\d)").Groups[1].Value).TotalSeconds;
		// The frames run faster than the clock, so the countdown falls ahead of it until a resync.
		Func<double> left = () => (DateTime.Today.AddDays(1) - DateTime.Now).TotalSeconds % 86400;
		// Allows up to 6 seconds below the clock for the frames the win has already run ahead.
		Assert.InRange(shown(), left() - 6, left() + 1);
		double before = shown();
		host.Run("wait 5");
		Assert.InRange(before - shown(), 4, 6);
		host.Run("focus on");
		// After focus returns, the countdown is back within 2 seconds of the clock.
		Assert.InRange(shown(), left() - 2, left() + 1);
	}
}
