/*
 * Rate-the-app prompt that logs a rate view on load; its button closes the dialog and hands off to
 * RateHelper with the source btn_ToAppWin.
 */
using RalbeVex.Public;
using UnityEngine;

public class RateAppDialog : AYUI.UIFrame.AY_DialogView
{
    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        AY_GTA.TrackeventRateView();
    }

    void OnBtnToAppWinClick()
    {
        AYUI.UIFrame.AY_ViewManager.main.CloseCurrDialogByDef();
        RateHelper.HandleRateBtnClicked("btn_ToAppWin");
    }
}
