/*
 * Static handlers for the rating and questionnaire flow: they open the rate page or support mail,
 * record flags under "apprecorder", give the questionnaire hints and pass events on to AY_GTA
 * tracking.
 */
using RalbeVex.Public;

public static class RateHelper
{
    const string CAT = "apprecorder";

    public static void HandleRateBtnClicked(string source)
    {
        AY_RalbeVex.OpenRatePage(source);
        // Set once the page is opened, whatever the player does there.
        AY_Data.SetBool(CAT, "Rated", true, true);
        AY_GTA.TrackeventRateClick(source);
    }

    public static void HandleEmailBtnClickedWithRate()
    {
        AY_RalbeVex.SendSupportMail("rated below five stars");
    }

    public static void HandleQuestionnaireBegin()
    {
        AY_GTA.TrackeventQuestionnaireBegin();
    }

    // The reward is given once per player.
    public static void HandleQuestionnaireCmpl()
    {
        // The flag is saved before the hints are given, so a second completion returns here.
        if (AY_Data.GetBool(CAT, "QuRewarded", false)) return;
        AY_Data.SetBool(CAT, "QuRewarded", true, true);
        // The appparams value, else 3; for example, 3 gives source 3 and tag "3_0".
        int hint = AY_Data.GetInt("appparams", "qu_reward", ParamsUtils.GetDefault<int>("qu_reward"));
        HintMgr.IncreaseHint(hint, 3, hint + "_0");
    }

    public static void TrackQuestionCmpl(int question, int answer)
    {
        AY_GTA.TrackeventQuestionCmpl(question, answer);
    }

    public static void TrackQuestionnaireCmpl(string source, int cmplCount, int allDone)
    {
        AY_GTA.TrackeventQuestionnaireCmpl(source, cmplCount, allDone);
    }
}
