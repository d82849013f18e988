/*
 * Checks fetching a shared puzzle by its code. Server writes a puzzles.json with three entries
 * into a fresh folder, which goes to TestGame.Start as its second argument. The tests type codes
 * into PuzzleIDInput, tap BtnFetchPuzzle, and read the shown screen, the captured analytics log
 * and the saved solved flag. They cover playing a fetched puzzle to the end, input filtering, each
 * failure bar, and an answer that arrives for an older code.
 */
using System.IO;
using RalbeVex.Public;
using Xunit;

public class FetchTests
{
	const string NotFound = "FetchFailedBar: This puzzle does not exist.";

	static string Server()
	{
		string dir = TestGame.NewFolder();
		// BAD1 is present, yet the third test expects it to be reported as not existing, alongside
		// the absent ZZ99 and the three-character AB1.
		File.WriteAllText(Path.Combine(dir, "puzzles.json"), @"{
			""AB12"": {""queue"": ""CATDOGPIG"", ""mapsize"": 3, ""words"": [""CAT"", ""DOG"", ""PIG""], ""trace"": ""Pets""},
			""LV01"": {""queue"": ""OLEV"", ""mapsize"": 2, ""words"": [""LOVE""]},
			""BAD1"": {""queue"": ""CATSDOGXX"", ""mapsize"": 3, ""words"": [""CAT"", ""DOGS""]}}");
		return dir;
	}

	[Fact]
	public void AStoredCodePlaysThatPuzzleToTheFinish()
	{
		if (TestGame.Isolate(this)) return;
		var host = TestGame.Start(null, Server());
		var log = TestGame.CaptureLog();
		string shown = host.Run("tap BtnFetchPuzzle", "type PuzzleIDInput AB12", "tap BtnFetchPuzzle", "wait 1", "show");
		Assert.Contains("m_TitleText: Shared Puzzle", shown);
		Assert.Contains("map 2: P I G", shown);
		// Analytics know a shared puzzle by its code read as a base-36 number, negated.
		Assert.Contains("[gta] LevelBegin -480854 9 CAT,DOG,PIG", log.ToString());
		Assert.Contains("[PlayGroundScreen > FinishCreatePuzzleDialog]", host.Run("swipe 0,0 0,1 0,2", "swipe 1,0 1,1 1,2", "swipe 2,0 2,1 2,2", "wait 1"));
		Assert.True(AY_Data.GetBool("fetchedrecorder", "AB12Solved", false));
		Assert.Contains("[HomeScreen]", host.Run("tap BtnLater", "wait 1"));

		host.Run("tap BtnFetchPuzzle", "type PuzzleIDInput LV01", "tap BtnFetchPuzzle", "wait 1", "swipe 0,1 0,0 1,1 1,0", "wait 1");
		// After a fetched puzzle's win, BtnCreate leads to the puzzle-making screen.
		Assert.Contains("[CreatePuzzleScreen]", host.Run("tap BtnCreate", "wait 1"));
	}

	[Fact]
	public void TypingKeepsAtMostEightCapitalsAndDigits()
	{
		if (TestGame.Isolate(this)) return;
		var host = TestGame.Start(null, Server());
		// Lower case is raised and the dash dropped.
		Assert.Contains("PuzzleIDInput: AB12\n", host.Run("tap BtnFetchPuzzle", "type PuzzleIDInput ab-12", "show"));
		// Each type replaces the field's text instead of adding to it; the space and dash are
		// dropped and the ninth character, y, is cut off.
		Assert.Contains("PuzzleIDInput: AB12CD9X\n", host.Run("type PuzzleIDInput ab-12 cd9xy", "show"));
		// An empty code fetches nothing.
		string shown = host.Run("type PuzzleIDInput -", "tap BtnFetchPuzzle", "wait 1", "show");
		Assert.DoesNotContain("FetchingText", shown);
		Assert.DoesNotContain("FetchFailedBar", shown);
	}

	[Fact]
	public void EachFailureShowsItsBarThatClosesByItself()
	{
		if (TestGame.Isolate(this)) return;
		string data = TestGame.NewFolder();
		var host = TestGame.Start(data, Server());
		host.Run("tap BtnFetchPuzzle");
		foreach (string code in new[] { "AB1", "ZZ99", "BAD1" })
			Assert.Contains(NotFound, host.Run("type PuzzleIDInput " + code, "tap BtnFetchPuzzle", "wait 1", "show"));
		// Within six seconds every failure bar has closed by itself.
		Assert.DoesNotContain("FetchFailedBar", host.Run("wait 6", "show"));
		Assert.Contains("FetchFailedBar: No network connection.", host.Run("net off", "tap BtnFetchPuzzle", "wait 1", "show"));
		// Restarting on the same data with no server gives the service error instead of the
		// not-found one.
		string shown = TestGame.Restart(data, null, "tap BtnFetchPuzzle", "type PuzzleIDInput AB12", "tap BtnFetchPuzzle", "wait 1", "show");
		Assert.Contains("FetchFailedBar: Service error.", shown);
	}

	[Fact]
	public void AnAnswerForAnOlderCodeIsIgnored()
	{
		if (TestGame.Isolate(this)) return;
		var host = TestGame.Start(null, Server());
		// ZZ99 is typed and requested before AB12's answer can arrive, so only the not-found for
		// ZZ99 shows and the dialog stays open.
		string shown = host.Run("tap BtnFetchPuzzle", "type PuzzleIDInput AB12", "tap BtnFetchPuzzle",
			"type PuzzleIDInput ZZ99", "tap BtnFetchPuzzle", "wait 1", "show");
		Assert.StartsWith("[HomeScreen > FetchPuzzleDialog]", shown);
		Assert.Contains(NotFound, shown);
	}
}
