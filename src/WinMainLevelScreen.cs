/*
 * One class serves two view names: continue and Android back both go home from "FinishGameScreen"
 * and on to the play screen otherwise. winInfo is null when the load args are not a LevelWinInfo.
 */
using AYUI.UIFrame;
using RalbeVex.Public;

// Shown when a pack is finished; as "FinishGameScreen", when every level is.
public class WinMainLevelScreen : AY_ScreenView {
	public Player.LevelWinInfo winInfo { get; private set; }

	public override void OnLoad(object args)
	{
		base.OnLoad(args);
		winInfo = args as Player.LevelWinInfo;
	}

	void OnBtnContinueClick()
	{
		AY_AudioMgr.PlaySound("OnButtonClick");
		if (viewName == "FinishGameScreen") {
			viewManager.GotoScreen("HomeScreen", GetEffectParam("HomeScreen", viewName, SCREEN_BACK));
		} else {
			viewManager.GotoScreen("PlayGroundScreen", GetEffectParam("PlayGroundScreen", viewName));
		}
	}

	void OnAndroidBackClick()
	{
		OnBtnContinueClick();
	}
}
