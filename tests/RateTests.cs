using System;
using System.IO;
using AYUI.UIFrame;
using RalbeVex.Public;
using Xunit;

// Nothing in the game opens these dialogs: the tests open them through the view manager.
public class RateTests
{
	static string Logged(Func<string> steps, out string shown)
	{
		var log = new StringWriter();
		var console = Console.Out;
		Console.SetOut(log);
		shown = steps();
		Console.SetOut(console);
		return log.ToString();
	}

	[Fact]
	public void UnderFiveStarsEndsInTheMailFiveInTheStorePage()
	{
		if (TestGame.Isolate(this)) return;
		var host = TestGame.Start();
		string shown;
		string log = Logged(() =>
		{
			AY_ViewManager.main.PopupDialogByDef("RateDialog");
			return host.Run("wait 1", "tap BtnStar3", "tap BtnOK", "tap BtnSendEmailWin");
		}, out shown);
		Assert.Contains("[HomeScreen > SendEmailDialog]", shown);
		Assert.Contains("[mail] support mail", log);
		Assert.False(AY_Data.GetBool("apprecorder", "Rated", false));

		log = Logged(() =>
		{
			AY_ViewManager.main.PopupDialogByDef("RateDialog");
			return host.Run("wait 1", "tap BtnStar3", "tap BtnStar5", "tap BtnOK", "tap BtnToAppWin");
		}, out shown);
		Assert.Contains("[HomeScreen > RateAppDialog]", shown);
		Assert.Contains("[store] rating page (btn_ToAppWin)", log);
		Assert.True(AY_Data.GetBool("apprecorder", "Rated", false));
	}

	[Fact]
	public void AnsweringEveryQuestionGrantsTheHintsOnce()
	{
		if (TestGame.Isolate(this)) return;
		var host = TestGame.Start();
		for (int round = 0; round < 2; round++)
		{
			string shown;
			string log = Logged(() =>
			{
				AY_ViewManager.main.PopupDialogByDef("QuestionnaireDialog");
				string walk = host.Run("wait 1", "show", "tap BtnStart", "show", "tap Q1B", "tap BtnNext", "wait 1", "show");
				return walk + host.Run("tap Q2A", "tap Q2A", "wait 1", "tap Q3C", "tap BtnNext", "wait 1", "show", "tap BtnRate");
			}, out shown);
			Assert.Contains("m_StartHintText: Answer a few questions and get 3 hints.", shown);
			Assert.Contains("m_QuestionTitleText: How much do you enjoy the puzzles?", shown);
			Assert.Contains("m_QuestionTitleText: How hard are the levels for you?", shown);
			Assert.Contains("m_RateHintText: +3 hints", shown);
			Assert.Contains("[gta] QuestionCmpl 1 0", log);
			Assert.Contains("[gta] QuestionnaireCmpl btn_rate 3 1", log);
			Assert.Contains("[store] rating page (btn_QuCmplRate)", log);
			Assert.Contains("HintCount: 6", host.Run("show"));
		}
	}
}
