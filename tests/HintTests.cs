using System.IO;
using RalbeVex.Public;
using Xunit;

public class HintTests
{
	// A player past the tutorial level with the given hints and saved data ("file": json, ...).
	static GameHost StartOnLevel2(int hints, params string[] files)
	{
		string data = TestGame.NewFolder();
		File.WriteAllText(Path.Combine(data, "apprecorder.json"), "{\"HintInit\":true,\"Level\":2,\"SelectedLevel\":2}");
		File.WriteAllText(Path.Combine(data, "eventrecorder.json"), "{\"FirstHTP\":true}");
		File.WriteAllText(Path.Combine(data, "items.json"), "{\"hint\":" + hints + "}");
		// Entries come in pairs, so an odd count throws on files[i + 1].
		for (int i = 0; i < files.Length; i += 2)
			File.WriteAllText(Path.Combine(data, files[i] + ".json"), files[i + 1]);
		return TestGame.Start(data);
	}

	[Fact]
	public void HintRevealsALetterForOneHintOutsideTutorialLevels()
	{
		if (TestGame.Isolate(this)) return;
		var host = StartOnLevel2(3);
		host.Run("tap BtnMainLevel", "tap Starter", "tap 1", "tap BtnHint");
		string shown = host.Run("show");
		// Level 1 is a tutorial level, where a hint reveals nothing and costs nothing.
		Assert.Contains("m_HintCountText: 3", shown);
		Assert.Contains("answers: ____", shown);
		shown = host.Run("back", "tap 2", "tap BtnHint", "show");
		Assert.Contains("m_HintCountText: 2", shown);
		Assert.Contains("answers: F___", shown);
		// The spent hint is also kept on the home screen.
		Assert.Contains("HintCount: 2", host.Run("back", "back", "back", "show"));
	}

	[Fact]
	public void SharingGrantsHintsOnceAndThenMoreHintsOpensTheShop()
	{
		if (TestGame.Isolate(this)) return;
		// Twitter is marked as shared, which leaves only the other share button.
		var host = StartOnLevel2(0, "apprecorder", "{\"HintInit\":true,\"Level\":2,\"TwitterShare\":true}");
		host.Run("tap BtnMainLevel", "tap Starter", "tap 2");
		Assert.Contains("BtnHint is hidden", host.Run("tap BtnHint"));
		Assert.Contains("> MoreHintDialog]", host.Run("tap BtnMoreHint"));
		host.Run("net off", "tap BtnShareF", "wait 1.5");
		// A share made offline grants nothing.
		Assert.Contains("m_HintCountText: 0", host.Run("show"));
		host.Run("net on", "tap BtnShareF", "wait 1.5");
		Assert.Contains("m_HintCountText: 2", host.Run("show"));
		// The share grants 2 hints and is recorded, so it cannot repeat.
		Assert.True(AY_Data.GetBool("apprecorder", "FBShare", false));
		Assert.Contains("BtnShareF is hidden", host.Run("tap BtnShareF"));
		host.Run("back", "tap BtnHint", "tap BtnHint");
		// With both shares used and no hints left, BtnMoreHint opens the shop.
		Assert.Contains("[PlayGroundScreen > ShopDialog]", host.Run("tap BtnMoreHint"));
	}

	[Fact]
	public void SolutionShortOfHintsOpensTheShopWhereUnpaidBuysFail()
	{
		if (TestGame.Isolate(this)) return;
		var host = StartOnLevel2(2, "hintrecorder", "{\"2\":\"00|1110\"}");
		host.Run("tap BtnMainLevel", "tap Starter", "tap 2", "tap BtnHint");
		// One hint reveals the last hidden letter of "1110", so the hint button hides.
		Assert.Contains("BtnHint is hidden", host.Run("tap BtnHint"));
		host.Run("tap BtnSolution");
		// 2 hints left after the first hint, but the solution costs 3.
		Assert.Contains("Show the whole solution for 3 hints?", host.Run("show"));
		Assert.Contains("> ShopDialog]", host.Run("tap BtnUseSolution"));
		// Unpaid, the shop shows no price and its buys fail.
		Assert.Contains("hint_1: $--", host.Run("show"));
		Assert.Contains("> ShopDialog > ShopFailedDialog]", host.Run("tap BtnBuy1"));
		Assert.StartsWith("[PlayGroundScreen > ShopDialog > ShopFailedDialog]", host.Run("tap BtnStoreTryAgain", "show"));
		Assert.Contains("[PlayGroundScreen > ShopDialog]", host.Run("tap BtnClose"));
		string shown = host.Run("back", "show");
		Assert.StartsWith("[PlayGroundScreen]", shown);
		// Closing the shop keeps the spent hint and leaves the board as it was.
		Assert.Contains("m_HintCountText: 1", shown);
		Assert.Contains("map 0: H S", shown);
	}

	[Fact]
	public void SolutionChargesOnceThenIsFreeOnTheHintSolvedLevel()
	{
		if (TestGame.Isolate(this)) return;
		var host = StartOnLevel2(5, "hintrecorder", "{\"2\":\"00|1111\"}");
		host.Run("tap BtnMainLevel", "tap Starter", "tap 2", "tap BtnSolution", "tap BtnUseSolution");
		Assert.Contains("[PlayGroundScreen > WinSubLevelDialog]", host.Run("wait 3"));
		// 5 hints minus the 3-hint solution leaves 2.
		Assert.Contains("m_HintCountText: 2", host.Run("show"));
		// The "11|" prefix marks the level as won by the solution, and replaying it charges
		// nothing.
		Assert.StartsWith("11|", AY_Data.GetString("hintrecorder", "2", ""));
		host.Run("tap BtnContinue", "back", "tap 2");
		Assert.DoesNotContain("SolutionDialog", host.Run("tap BtnSolution"));
		Assert.Contains("[PlayGroundScreen > WinSubLevelDialog]", host.Run("wait 3"));
		Assert.Contains("m_HintCountText: 2", host.Run("show"));
	}

	[Fact]
	public void PaidPurchaseAddsTheProductsHints()
	{
		if (TestGame.Isolate(this)) return;
		var host = TestGame.Start();
		int answer = -1;
		HintMgr.onBuyResult.AddListener((feedback, buyId) => answer = feedback);
		// Paid mode makes the purchase succeed, and feedback 0 reports that.
		AY_IAPMgr.SetTestPaid(true);
		host.Run("tap BtnShop");
		Assert.Equal("[HomeScreen]\n", host.Run("tap BtnBuy5").Replace("\r", ""));
		Assert.Equal(0, answer);
		Assert.Contains("HintCount: 23", host.Run("show"));
	}
}
