/*
 * Help menu: one button opens the support page through AY_WebView, and two others log a
 * tutorial-view event before popping up the stuck-help or how-to-play dialog.
 */
using RalbeVex.Public;
using AYUI;
using AYUI.Utils;
using AYUI.UIFrame;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class HelpDialog : AY_DialogView
{
    private void OnBtnSendEmailConfigClick()
    {
        AY_WebView.ShowSupport();
    }

    private void OnBtnStackClick()
    {
        AY_GTA.TrackeventTutorialView("iamstuck", "btn_stuckHelp");
        AY_ViewManager.main.PopupDialogByDef("StackDialog");
    }

    private void OnBtnHTPHelpClick()
    {
        AY_GTA.TrackeventTutorialView("howtoplay", "btn_HTPHelp");
        AY_ViewManager.main.PopupDialogByDef("HowToPlayDialog");
    }
}
