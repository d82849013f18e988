using Xunit;

public class StartTests
{
	[Fact]
	public void StartsOnHomeWithTheHintCount()
	{
		if (TestGame.Isolate(this)) return;
		string shown = TestGame.Start().Run("show");
		Assert.StartsWith("[HomeScreen]", shown);
		Assert.Contains("HintCount: 3", shown);
	}

	[Fact]
	public void SavedDataSurvivesARestart()
	{
		if (TestGame.Isolate(this)) return;
		string data = TestGame.NewFolder();
		TestGame.Start(data).Run("tap BtnSetting", "tap SoundToggle");
		// Restarting on the same data folder keeps the sound setting off.
		Assert.Contains("SOUND OFF", TestGame.Restart(data, null, "tap BtnSetting", "show"));
	}
}
