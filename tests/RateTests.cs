using RalbeVex.Public;
using Xunit;

// Nothing in the game opens these dialogs: the host's `open` pops them, as the maker's SDK would.
public class RateTests
{
	[Fact]
	public void UnderFiveStarsEndsInTheMailFiveInTheStorePage()
	{
		if (TestGame.Isolate(this)) return;
		var host = TestGame.Start();
		var log = TestGame.CaptureLog();
		// Three stars lead to the mail dialog, and sending mail leaves Rated false.
		Assert.Contains("[HomeScreen > SendEmailDialog]", host.Run("open RateDialog", "tap BtnStar3", "tap BtnOK"));
		host.Run("tap BtnSendEmailWin");
		Assert.Contains("[mail] support mail", log.ToString());
		Assert.False(AY_Data.GetBool("apprecorder", "Rated", false));

		// The last star tapped decides: three then five goes to the store dialog, whose button
		// sets Rated.
		Assert.Contains("[HomeScreen > RateAppDialog]", host.Run("open RateDialog", "tap BtnStar3", "tap BtnStar5", "tap BtnOK"));
		host.Run("tap BtnToAppWin");
		Assert.Contains("[store] rating page (btn_ToAppWin)", log.ToString());
		Assert.True(AY_Data.GetBool("apprecorder", "Rated", false));
	}

	[Fact]
	public void AnsweringEveryQuestionGrantsTheHintsOnce()
	{
		if (TestGame.Isolate(this)) return;
		var host = TestGame.Start();
		var log = TestGame.CaptureLog();
		Assert.Contains("BtnNext is hidden", host.Run("open QuestionnaireDialog", "tap BtnNext"));
		// Closed halfway, the next showing starts clean.
		host.Run("tap BtnStart", "tap Q1B", "back");
		// Two full walks: 3 starting hints plus 3 make 6, and the second walk leaves it at 6.
		for (int round = 0; round < 2; round++)
		{
			string walk = host.Run("open QuestionnaireDialog", "show", "tap BtnStart", "show", "tap Q1B", "tap Q1B", "wait 1", "show");
			walk += host.Run("tap Q2A", "tap Q2A", "wait 1", "tap Q3A", "tap BtnNext", "wait 1", "show", "tap BtnRate");
			Assert.Contains("m_StartHintText: Answer a few questions and get 3 hints.", walk);
			Assert.Contains("m_QuestionTitleText: How much do you enjoy the puzzles?", walk);
			Assert.Contains("m_QuestionTitleText: How hard are the levels for you?", walk);
			Assert.Contains("m_RateHintText: +3 hints", walk);
			Assert.Contains("HintCount: 6", host.Run("show"));
		}
		// Each line holds the question's zero-based index and the answer, A as 0 and B as 1.
		Assert.Contains("[gta] QuestionCmpl 0 1\n[gta] QuestionCmpl 1 0\n[gta] QuestionCmpl 2 0", log.ToString().Replace("\r", ""));
		// The rate tap is logged on both rounds.
		Assert.Matches(@"(QuestionnaireCmpl btn_rate 3 1[\s\S]*){2}", log.ToString());
		Assert.Contains("[store] rating page (btn_QuCmplRate)", log.ToString());
	}
}
