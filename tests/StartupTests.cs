using System.IO;
using RalbeVex.Public;
using Xunit;

public class StartupTests
{
	// A data folder holding the files given as name, text pairs, and the old app's cache folder.
	static string Folder(params string[] files)
	{
		string dir = TestGame.NewFolder();
		Directory.CreateDirectory(Path.Combine(dir, "cache"));
		// Files come in name, text pairs; an odd count throws on the missing text.
		for (int i = 0; i < files.Length; i += 2)
			File.WriteAllText(Path.Combine(dir, files[i]), files[i + 1]);
		return dir;
	}

	static string Levels(string levels) { return """{"level_config": {"levels": [""" + levels + "]}}"; }
	static string Hints(int n) { return """{"iap_v_hint": """ + n + "}"; }

	// A start of the game on the folder, then the value it saved.
	static int Saved(string dir, string cat, string key)
	{
		TestGame.Restart(dir, null);
		AY_Data.Reset();
		return AY_Data.GetInt(cat, key);
	}

	[Fact]
	public void OldAppDataCarriesOverOnceWithANewVersionDialog()
	{
		if (TestGame.Isolate(this)) return;
		string dir = Folder("sys.jsn", """{"iap_v_hint": 7, "is_removeads": 1, "ver_cur": 40}""",
			"levels.jsn", Levels("""{"id": 1, "unlocked": 1}, {"id": 4, "unlocked": 1}, {"id": 5, "unlocked": 0}"""));
		var host = TestGame.Start(dir);
		Assert.Contains("HintCount: 7", host.Run("show"));
		Assert.Contains("[HomeScreen > NewVersionDialog]", host.Run("wait 2"));
		Assert.Equal(1, AY_Data.GetInt("sys", "is_removeads"));
		// The highest unlocked id becomes the level: 4, with locked 5 skipped.
		Assert.Equal(4, AY_Data.GetInt("apprecorder", "Level"));
		// The old files are read once: new hints there and a restart keep 7 and show no dialog.
		File.WriteAllText(Path.Combine(dir, "sys.jsn"), Hints(2));
		string again = TestGame.Restart(dir, null, "wait 2", "show");
		Assert.Contains("HintCount: 7", again);
		Assert.DoesNotContain("NewVersionDialog", again);
	}

	[Fact]
	public void MigrationTakesTheFileOverTheCacheAndLevelsOverAppSkippingLockedAndMalformed()
	{
		if (TestGame.Isolate(this)) return;
		string app9 = Levels("""{"id": 9, "unlocked": 1}""");
		// Top-level sys.jsn's 5 beats the cache's 2, and levels.jsn beats app.jsn; locked 6 and 8
		// without unlocked are skipped, leaving 3.
		string dir = Folder("cache/sys.jsn", Hints(2), "sys.jsn", Hints(5), "app.jsn", app9,
			"levels.jsn", Levels("""{"id": 3, "unlocked": 1}, {"id": 6, "unlocked": 0}, {"id": 8}"""));
		Assert.Equal(3, Saved(dir, "apprecorder", "Level"));
		Assert.Equal(5, AY_Data.GetInt("items", "hint"));
		// Without the top-level files the cache and app.jsn are used: 2 hints, level 9.
		dir = Folder("cache/sys.jsn", Hints(2), "app.jsn", app9);
		Assert.Equal(9, Saved(dir, "apprecorder", "Level"));
		Assert.Equal(2, AY_Data.GetInt("items", "hint"));
		// Malformed files fall back to the defaults, 3 hints and level 1.
		dir = Folder("sys.jsn", """{"iap_v_hint": 9""", "levels.jsn", "levels");
		Assert.Equal(3, Saved(dir, "items", "hint"));
		Assert.Equal(1, AY_Data.GetInt("apprecorder", "Level"));
	}

	[Fact]
	public void AnUpdateFromTheNotificationVersionRangeMarksTheRequestShown()
	{
		if (TestGame.Isolate(this)) return;
		// 399 and 500 test both bounds of the 400 to 499 range.
		foreach (int ver in new[] { 399, 400, 499, 500 })
			Assert.Equal(ver >= 400 && ver < 500 ? 1 : 0, Saved(Folder("sys.json", """{"cur_ver": """ + ver + "}"), "sys", "notification_reg"));
	}

	[Fact]
	public void StartBringsStoredProgressIntoTheLevels()
	{
		if (TestGame.Isolate(this)) return;
		// Stored values are pulled into range: Level 99 becomes 12 and SelectedLevel 50 becomes
		// 11; Level -2 becomes 1 and SelectedLevel 7 follows it to 1.
		Assert.Equal(12, Saved(Folder("apprecorder.json", """{"Level": 99, "SelectedLevel": 50}"""), "apprecorder", "Level"));
		Assert.Equal(11, AY_Data.GetInt("apprecorder", "SelectedLevel"));
		Assert.Equal(1, Saved(Folder("apprecorder.json", """{"Level": -2, "SelectedLevel": 7}"""), "apprecorder", "Level"));
		Assert.Equal(1, AY_Data.GetInt("apprecorder", "SelectedLevel"));
	}

	[Fact]
	public void ReachingTheNotificationLevelAsksAndItsButtonGivesHintsAndRegisters()
	{
		if (TestGame.Isolate(this)) return;
		var host = TestGame.Start(Folder("apprecorder.json", """{"Level": 5}""", "eventrecorder.json", """{"FirstHTP": true, "SizeMention": true}"""));
		host.Run("tap BtnMainLevel", "tap 1", "tap 1", "wait 2", "swipe 1,2 1,1 0,1", "swipe 0,0 1,0 2,0");
		Assert.Contains("[PlayGroundScreen > WinSubLevelDialog]", host.Run("swipe 2,2 2,1 1,2"));
		Assert.Contains("[PlayGroundScreen > NotificationRequestDialog]", host.Run("tap BtnContinue", "wait 2"));
		host.Run("tap BtnEnter", "wait 1");
		// The notification button adds 3 hints to the starting 3.
		Assert.Contains("m_HintCountText: 6", host.Run("show"));
		Assert.Equal(2, AY_Notification.IsLocalRegistered());
	}
}
