using System.IO;
using System.Linq;
using AYUI.UIFrame;
using RalbeVex.Public;
using SimpleJSON;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class PlayTests
{
	// A player whose next level is that one, past the first-time dialogs.
	public static string DataAt(int level)
	{
		string dir = TestGame.NewFolder();
		File.WriteAllText(Path.Combine(dir, "apprecorder.json"), "{\"Level\": " + level + ", \"SelectedLevel\": " + level + "}");
		// These flags stop the first-time dialogs from opening over play.
		File.WriteAllText(Path.Combine(dir, "eventrecorder.json"), "{\"FirstHTP\": true, \"SizeMention\": true, \"NotificationRequestPop\": true}");
		return dir;
	}

	public static CoreController Board(string queue, string words, string array = "square")
	{
		var info = new LevelInfo();
		// mapsize is the square root of the queue length, truncated, so 9 letters give 3 and 5
		// give 2.
		Assert.True(info.FromJson(JSON.Parse("{\"queue\": \"" + queue + "\", \"mapsize\": " + (int)Mathf.Sqrt(queue.Length) + ", \"words\": [" + words + "], \"array\": \"" + array + "\"}")));
		var board = new GameObject("Board").AddComponent<CoreController>();
		board.InitLevel(info, new LevelRecord(info));
		board.InitCharBlocks();
		return board;
	}

	// Swipes over "r,c r,c ..." and returns the path's letters just before the release.
	static string Swipe(CoreController board, string cells)
	{
		var e = new PointerEventData(null);
		// Each cell is "r,c" with single digits, read at characters 0 and 2.
		var blocks = cells.Split(' ').Select(c => board.GetCharBlock(c[0] - '0', c[2] - '0').GetComponent<CharBlock>()).ToList();
		blocks[0].OnPointerDown(e);
		blocks.Skip(1).ToList().ForEach(b => b.OnPointerEnter(e));
		// The release ends the swipe, so the letters are read before it.
		string pressed = board.pressedString;
		blocks[0].OnPointerUp(e);
		return pressed;
	}

	static CoreController Screen()
	{
		// Valid only while a play screen is current.
		return ((PlayScreenBase)AY_ViewManager.main.GetCurrScreen()).coreController;
	}

	[Fact]
	public void ANewPlayerPlaysLevelOneBySwipesAndGoesOnToLevelTwo()
	{
		if (TestGame.Isolate(this)) return;
		var host = TestGame.Start();
		Assert.Contains("[PlayGroundScreen > HowToPlayDialog]", host.Run("tap BtnMainLevel", "tap 0", "tap 0"));
		string shown = host.Run("back", "show");
		Assert.Contains("TutorialBarText: Find the words: LOVE", shown);
		Assert.Contains("map 0: O L \n  map 1: E V \n  answers: ____\n", shown);
		Assert.DoesNotContain("Letter", shown);
		// A swipe that spells no word only counts.
		Assert.Contains("map 0: O L \n  map 1: E V \n  answers: ____\n", host.Run("swipe 0,0 0,1", "show"));
		// The swipe that spells no word still counts as a try.
		Assert.Equal(1, Screen().levelTracker.trySwipeCount);
		Assert.Contains("[PlayGroundScreen > WinSubLevelDialog]", host.Run("swipe 0,1 0,0 1,1 1,0"));
		// "10|0000" records a win with no letters revealed.
		Assert.Equal("10|0000", AY_Data.GetString("hintrecorder", "1", ""));
		shown = host.Run("tap BtnContinue", "show");
		Assert.Contains("m_TitleText: Starter - 2", shown);
		Assert.DoesNotContain("TutorialBarText", shown);
		// The next level takes a swipe as soon as the host hands one over.
		Assert.Contains("[PlayGroundScreen > WinSubLevelDialog]", host.Run("swipe 1,0 1,1 0,1 0,0"));
	}

	[Fact]
	public void ThePacksLastLevelEndsOnWinMainLevelScreenThenTheNextPackPlays()
	{
		if (TestGame.Isolate(this)) return;
		var host = TestGame.Start(PlayTests.DataAt(4));
		host.Run("tap BtnMainLevel", "tap 0", "tap 4");
		// The word leaves the map, the letters above fall and its slots fill.
		Assert.Contains("map 0: . . \n  map 1: P U \n  answers: GO  __\n", host.Run("swipe 1,0 1,1", "show"));
		Assert.Contains("[PlayGroundScreen > WinSubLevelDialog]", host.Run("swipe 1,1 1,0"));
		Assert.Contains("[WinMainLevelScreen]", host.Run("tap BtnContinue"));
		string shown = host.Run("tap BtnContinue", "show");
		Assert.StartsWith("[PlayGroundScreen]", shown);
		Assert.Contains("m_TitleText: Student - 1", shown);
		Assert.Contains("map 0: D T W ", shown);
	}

	[Fact]
	public void TheLastLevelEndsTheGameAndGoesHome()
	{
		if (TestGame.Isolate(this)) return;
		var host = TestGame.Start(PlayTests.DataAt(11));
		// Level 11 is the last level, in the last of the three packs.
		host.Run("tap BtnMainLevel", "tap 2", "tap 3", "swipe 3,2 2,2 2,3 1,3 0,3", "swipe 2,1 3,0 2,0 1,1", "swipe 3,3 2,2 2,1 3,0");
		Assert.Contains("[PlayGroundScreen > WinSubLevelDialog]", host.Run("swipe 3,0 3,1 3,2"));
		Assert.Contains("[FinishGameScreen]", host.Run("tap BtnContinue"));
		Assert.Contains("[HomeScreen]", host.Run("tap BtnContinue"));
		// Winning level 11 moves TopLevel past it to 12.
		Assert.Equal(12, GameApp.player.TopLevel);
	}

	[Fact]
	public void AWrongWordThatStrandsTheOtherSpinsReloadAndOpensTheStuckPrompt()
	{
		if (TestGame.Isolate(this)) return;
		var host = TestGame.Start(PlayTests.DataAt(6));
		host.Run("tap BtnMainLevel", "tap 1", "tap 2");
		var icon = AY_ViewManager.main.GetCurrScreen().transform.Find("BtnReload/Icon");
		// This spells BREAD first, which leaves MILK's letters apart.
		string shown = host.Run("swipe 0,0 0,1 1,0 2,1 2,0", "show");
		Assert.Contains("StuckText: No more words can be found.", shown);
		Assert.Contains("map 2: . K M \n  answers: ____  BREAD\n", shown);
		// The reload icon spins for a few seconds and then rests at 0.
		Assert.NotEqual(0, icon.localEulerAngles.z);
		host.Run("wait 3");
		Assert.Equal(0, icon.localEulerAngles.z);
		shown = host.Run("tap BtnReload", "show");
		Assert.DoesNotContain("StuckText", shown);
		// Reload restores the full map and clears the answers.
		Assert.Contains("map 0: B R L \n  map 1: E K I \n  map 2: D A M \n  answers: ____  _____\n", shown);
		Assert.Equal(0, icon.localEulerAngles.z);
		// MILK first, then BREAD, wins the level.
		Assert.Contains("[PlayGroundScreen > WinSubLevelDialog]", host.Run("swipe 2,2 1,2 0,2 1,1", "swipe 0,0 1,1 1,0 2,1 2,0"));
	}

	[Fact]
	public void RevealedHintsComeBackWithTheLevel()
	{
		if (TestGame.Isolate(this)) return;
		string data = PlayTests.DataAt(5);
		var host = TestGame.Start(data);
		host.Run("tap BtnMainLevel", "tap 1", "tap 1", "tap BtnHint", "tap BtnHint", "back");
		Assert.Contains("answers: CA_  ___  ___", host.Run("tap 1", "show"));
		// Revealed letters survive both leaving the level and a restart.
		Assert.Contains("answers: CA_  ___  ___", TestGame.Restart(data, null, "tap BtnMainLevel", "tap 1", "tap 1", "show"));

		var record = LevelRecord.Parse("01|1010");
		// A record that doesn't fit the level gives way to a fresh one.
		var info = new LevelInfo();
		info.FromJson(GameApp.levelMgr.GetLevelInfo("levels", 1));
		GameApp.player.SaveLevelRecord(GameMode.Daily, "1", record);
		Assert.Equal("01|1010", GameApp.player.LoadLevelRecord(GameMode.Daily, "1", info).ToString());
		// Records are kept apart per mode, so Main level 1 starts fresh.
		Assert.Equal("00|0000", GameApp.player.LoadLevelRecord(GameMode.Main, "1", info).ToString());
		info.FromJson(GameApp.levelMgr.GetLevelInfo("levels", 5));
		// Level 5 has 9 letters, so the 4-letter record doesn't fit it.
		Assert.Equal("00|000000000", GameApp.player.LoadLevelRecord(GameMode.Daily, "1", info).ToString());
	}

	[Fact]
	public void SwipeRulesOnSquareAndHoneycombMaps()
	{
		if (TestGame.Isolate(this)) return;
		TestGame.Start();
		int oversteps = 0, stuck = 0, right = -1;
		var square = Board("ABCDEFGHI", "\"ABC\", \"DEF\", \"GHI\"");
		var honey = Board("ABCDEFGHI", "\"ABC\", \"DEF\", \"GHI\"", "honeycomb");
		// An overstep is a move onto a cell that isn't a neighbour.
		square.onOverstep = honey.onOverstep = () => oversteps++;
		square.onStuck = honey.onStuck = () => stuck++;
		square.onWordRight = w => right = w;
		// Eight neighbours on a square map; on a honeycomb an even column meets the row above
		// beside it, an odd column the row below.
		var paths = new[] { "1,0 0,1", "1,0 2,1", "1,1 2,0", "1,1 0,0", "0,0 2,2" };
		Assert.Equal(new[] { "DB", "DH", "EG", "EA", "A" }, paths.Select(p => Swipe(square, p)));
		Assert.Equal(new[] { "DB", "D", "EG", "E", "A" }, paths.Select(p => Swipe(honey, p)));
		// Worked count: 0,0 to 2,2 oversteps on both maps, and two honeycomb moves add 2, giving
		// 4.
		Assert.Equal(4, oversteps);
		// Back onto the previous cell takes the last one off; other cells of the path are skipped.
		Assert.Equal("A", Swipe(square, "0,0 0,1 0,0"));
		Assert.Equal("ABED", Swipe(square, "0,0 0,1 1,1 1,0 0,0"));
		// 5 + 2 swipes on the square board gives 7.
		Assert.Equal(7, square.levelTracker.trySwipeCount);
		// A right word leaves, the letters above fall.
		Swipe(square, "1,0 1,1 1,2");
		Assert.Equal(1, right);
		// DEF leaves row 1, and row 0 falls into it, leaving spaces on top.
		Assert.Equal("   ABCGHI", string.Concat(Enumerable.Range(0, 9).Select(i => square.GetChar(i / 3, i % 3))));
		// right = 1 is DEF's index in the word list.
		Assert.Equal(new[] { "___", "DEF", "___" }, square.GetAnswerSlots());
		Assert.Equal(0, stuck);
		var breakfast = Board("BRLEKIDAM", "\"MILK\", \"BREAD\"");
		breakfast.onStuck = () => stuck++;
		Swipe(breakfast, "0,0 0,1 1,0 2,1 2,0");
		Assert.Equal(1, stuck);
	}
}
