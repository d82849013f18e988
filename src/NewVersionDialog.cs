/*
 * Announcement dialog whose Go button closes it and then, depending on the serialized m_GoItem,
 * opens the puzzle creation screen or starts the daily puzzle. None only closes it.
 */
using RalbeVex.Public;
using AYUI.UIFrame;
using UnityEngine;

public class NewVersionDialog : AY_DialogView {

    public enum GoItem{
        None = 0,
        CreatePuzzle = 1,
        DailyPuzzle = 2
    }

    [SerializeField]
    private GoItem m_GoItem;

    /// <summary>
    /// Logs the daily entry and saves the top reached level first. It then plays only when the
    /// current daily level is effective, and otherwise pops up DailyFailedDialog.
    /// </summary>
    private void GoDailyPuzzle()
    {
        AY_GTA.TrackeventDailyLevelEnter(GameApp.player.GetDailyLevelState(), "HomeScreen");
        GameApp.player.SaveDailyTopReachedLevel();
        if(GameApp.levelMgr.IsEffectiveDailyLevel)
        {
            GameApp.Mode = GameMode.Daily;
            AY_ViewManager.main.GotoScreenForward("PlayGroundScreen");
        }
        else
        {
            AY_ViewManager.main.PopupDialogByDef("DailyFailedDialog");
        }
    }

    void OnBtnGoClick()
    {
        // The dialog closes before either navigation starts.
        viewManager.CloseCurrDialogByDef();
        if (m_GoItem == GoItem.CreatePuzzle) {
            viewManager.GotoScreenForward("CreatePuzzleScreen");
        }
        else if (m_GoItem == GoItem.DailyPuzzle) {
            GoDailyPuzzle();
        }
    }
}
