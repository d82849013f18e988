using System.Collections.Generic;
using System.Linq;
using AYUI;
using AYUI.UIFrame;
using SimpleJSON;
using UnityEngine;
using Xunit;

public class LevelTests
{
	[Fact]
	public void APlayerInPackTwoSeesItsProgressAndPlaysItsLevels()
	{
		if (TestGame.Isolate(this)) return;
		var host = TestGame.Start(PlayTests.DataAt(6));
		string shown = host.Run("tap BtnMainLevel", "show");
		Assert.Contains("Caption: Starter\n  Description: 2x2  40\n  progress: 4/4\n  Caption: Student\n  Description: 3x3  90\n  progress: 2/4\n"
			+ "  Caption: Scholar\n  Description: 4x4  160\n  progress: 0/3\n  Lock: locked\n  Caption: coming soon\n", shown);
		// A locked pack does nothing.
		Assert.Equal("", host.Run("tap 2"));
		shown = host.Run("tap 1", "wait 1", "show");
		Assert.Contains("[SubLevelScreen]\nSubLevelScreen:\n  Caption: 1\n  Caption: 2\n  Caption: 3\n  Lock: locked\n  Caption: 4\n  Lock: locked\n  m_TitleText: Student\n", shown);
		var items = AY_ViewManager.main.TopView.GetComponentInChildren<AY_GridView>().items;
		// Every level thumbnail is 205 pixels wide.
		Assert.All(items, i => Assert.Equal(205, i.icon.texture.width));
		// Level 3 of the pack is locked, like pack 3.
		Assert.Equal("", host.Run("tap 3"));
		Assert.Contains("m_TitleText: Student - 2", host.Run("tap 2", "show"));
		Assert.Contains("[SubLevelScreen]", host.Run("back"));
		Assert.Contains("[MainLevelScreen]", host.Run("back"));
	}

	[Fact]
	public void AThumbnailCentresAMapWithEmptyEdges()
	{
		if (TestGame.Isolate(this)) return;
		TestGame.Start();
		var info = new LevelInfo();
		info.FromJson(JSON.Parse("{\"queue\": \"#AB#CD###\", \"mapsize\": 3, \"words\": [\"ABCD\"]}"));
		var creater = LevelThumbnailCreater.instance;
		List<Vector2> cells = null;
		Sprite thumb = null;
		// The callback runs later, so the engine must run before the result is read.
		creater.FetchThumbnail(info, false, s => {
			thumb = s;
			cells = creater.GetComponentsInChildren<ThumbnailCharBlock>().Select(b => (b.transform as RectTransform).anchoredPosition).ToList();
		});
		EngineHost.Run(0.2f);
		Assert.Equal((205, 205), (thumb.texture.width, thumb.texture.height));
		Assert.Equal(4, cells.Count);
		Assert.Equal(2, cells.Select(c => c.x).Distinct().Count());
		// The letters are centred: their positions sum to zero on both axes.
		Assert.Equal(0, cells.Sum(c => c.x), 3);
		Assert.Equal(0, cells.Sum(c => c.y), 3);
	}

	[Fact]
	public void EveryLevelPlaysToItsEndOnTheBoard()
	{
		if (TestGame.Isolate(this)) return;
		TestGame.Start();
		var levels = GameApp.levelMgr;
		// The packs' level counts add up to the total.
		Assert.Equal(levels.packs.Sum(p => p.levelCount), levels.levelCount);
		foreach (var category in new[] { "levels", "levels_daily" })
			for (int id = 1; levels.GetLevelInfo(category, id) != null; id++)
			{
				var info = new LevelInfo();
				Assert.True(info.FromJson(levels.GetLevelInfo(category, id)), category + " " + id);
				if (category == "levels")
					Assert.Equal(levels.packs[levels.ConvertToPack(id) - 1].size.x, info.mapSize);
				var board = PlayTests.Board(info.queue, string.Join(", ", info.words.Select(w => "\"" + w + "\"")));
				board.SolveLevel();
				// 8 seconds covers the solve animation.
				EngineHost.Run(8);
				Assert.True(board.IsAllWordRight(), category + " " + id);
			}
	}

	[Fact]
	public void LevelDataWithoutItsQueueWordsOrFittingSizeIsRefused()
	{
		if (TestGame.Isolate(this)) return;
		TestGame.Start();
		var info = new LevelInfo();
		Assert.False(info.FromJson(JSON.Parse("{\"mapsize\": 2, \"words\": [\"LOVE\"]}")));
		Assert.False(info.FromJson(JSON.Parse("{\"queue\": \"OLEV\", \"mapsize\": 2}")));
		// Five letters don't fill a 2x2 map.
		Assert.False(info.FromJson(JSON.Parse("{\"queue\": \"OLEV#\", \"mapsize\": 2, \"words\": [\"LOVE\"]}")));
	}
}
