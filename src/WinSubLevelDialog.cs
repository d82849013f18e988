using AYUI.UIFrame;

// The win view of a main level; ScoreIncAnim reads winInfo.
public class WinSubLevelDialog : AY_DialogView {
	public Player.LevelWinInfo winInfo { get; private set; }

	public override void OnLoad(object args)
	{
		base.OnLoad(args);
		winInfo = args as Player.LevelWinInfo;
	}

	void OnBtnContinueClick()
	{
		closeDetail = 1;
		NormalClose();
	}
}
