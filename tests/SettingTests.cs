using System.IO;
using System.Linq;
using AYUI.UIFrame;
using RalbeVex.Public;
using Xunit;

public class SettingTests
{
	static readonly string[] ThirtyCheatTaps = Enumerable.Repeat("tap BtnCheat", 30).ToArray();

	static string Cheat(GameHost host, string code)
	{
		// Types the code, applies it, captures the screen, then closes the result.
		return host.Run("type CheatInputField " + code, "tap BtnDoCheat", "show", "back");
	}

	[Fact]
	public void ThirtyCheatTapsWithinFifteenSecondsShowTheCheatDialogButton()
	{
		if (TestGame.Isolate(this)) return;
		var host = TestGame.Start();
		host.Run("tap BtnSetting");
		// 29 taps, one short, then a wait past the fifteen-second window.
		host.Run(ThirtyCheatTaps.Skip(1).ToArray());
		host.Run("wait 16");
		// The first tap past the window starts the count over, so 30 more make 29.
		host.Run(ThirtyCheatTaps);
		Assert.Contains("BtnCheatDialog is hidden", host.Run("tap BtnCheatDialog"));
		// The thirtieth tap in the new window reveals the button.
		host.Run("tap BtnCheat");
		Assert.Contains("> CheatDialog]", host.Run("tap BtnCheatDialog"));
	}

	[Fact]
	public void CheatCodesMoveProgressAndSwitchOneKeyWin()
	{
		if (TestGame.Isolate(this)) return;
		var host = TestGame.Start();
		// Without one key win the play screen's cheat button does nothing.
		host.Run("tap BtnMainLevel", "tap 0", "tap 1", "back");
		Assert.Equal("", host.Run("tap BtnCheat"));
		host.Run("back", "back", "back", "tap BtnSetting");
		host.Run(ThirtyCheatTaps);
		host.Run("tap BtnCheatDialog");
		// With the field empty, applying does nothing.
		Assert.Equal("", host.Run("tap BtnDoCheat"));
		Assert.Contains("Unknown cheat code: nolevel", Cheat(host, "nolevel"));
		Assert.Contains("Unknown cheat code: addhint99", Cheat(host, "addhint99"));
		Assert.Contains("One key win on", Cheat(host, "onekey"));
		Assert.Contains("Progress set to level 5", Cheat(host, "gotolevel5"));
		string packs = host.Run("back", "back", "tap BtnMainLevel", "show");
		// Level 5 reads as 4/4 on the first pack and 1/4 on the second.
		Assert.Contains("progress: 4/4", packs);
		Assert.Contains("progress: 1/4", packs);
		// With one key win on, the cheat button wins the level at once; progress goes from 5 to 6
		// and hints stay at 3.
		Assert.Contains("[PlayGroundScreen > WinSubLevelDialog]", host.Run("tap 1", "tap 1", "back", "tap BtnCheat"));
		Assert.Contains("m_HintCountText: 3", host.Run("show"));
		Assert.Equal(6, AY_Data.GetInt("apprecorder", "Level"));
	}

	[Fact]
	public void RedeemCodesRunTheirActions()
	{
		if (TestGame.Isolate(this)) return;
		string server = TestGame.NewFolder();
		File.WriteAllText(Path.Combine(server, "redeem.json"), """
			{"GIFT1": [{"action": "add_item", "value": 5}], "BACK4": [{"action": "restore_level", "value": "4"}]}
			""");
		var host = TestGame.Start(null, server);
		host.Run("tap BtnSetting", "tap BtnRedeem", "tap BtnExcuteRedeem");
		string unknown = host.Run("type CodeInputField gift2", "tap BtnExcuteRedeem", "show");
		Assert.Contains("m_Text: This code is not valid.", unknown);
		Assert.Contains("HintCount: 3", unknown);
		// Matching ignores case, dashes and spaces: back-4 runs BACK4 and gift 1 runs GIFT1, so
		// hints go 3 + 5 = 8 and Level is 4.
		host.Run("back", "type CodeInputField back-4", "tap BtnExcuteRedeem", "type CodeInputField gift 1", "tap BtnExcuteRedeem");
		Assert.Contains("HintCount: 8", host.Run("show"));
		Assert.Equal(4, AY_Data.GetInt("apprecorder", "Level"));
	}

	static int Page()
	{
		// Passing true finds the scroll even on an inactive child.
		return AY_ViewManager.main.TopView.GetComponentInChildren<P_ScrollCenterOnItem>(true).GetCurrIndex();
	}

	[Fact]
	public void HelpOpensTheStuckHelpAndHowToPlayWithTheirPages()
	{
		if (TestGame.Isolate(this)) return;
		var host = TestGame.Start();
		host.Run("tap BtnMainLevel", "tap 0", "tap 1", "back");
		Assert.Contains("[PlayGroundScreen > HelpDialog > StackDialog]", host.Run("tap BtnHelp", "tap BtnStack"));
		host.Run("tap ArrowBtn next", "tap ArrowBtn next");
		Assert.Equal(1, Page());
		Assert.Contains("[PlayGroundScreen > HelpDialog > HowToPlayDialog]", host.Run("back", "tap BtnHTPHelp"));
		host.Run("tap ArrowBtn next", "tap ArrowBtn next", "tap ArrowBtn prev");
		Assert.Equal(1, Page());
		Assert.Contains("[PlayGroundScreen]", host.Run("back", "back"));
	}
}
