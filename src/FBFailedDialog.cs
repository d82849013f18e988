/*
 * Dialog whose retry button closes it with no effect and then calls FBHelper.TryAgain.
 */
using AYUI.UIFrame;
using UnityEngine;

public class FBFailedDialog : AY_DialogView
{
    void OnBtnFBTryAgainClick()
    {
        viewManager.CloseCurrDialog(AY_EffectType.None);
        FBHelper.TryAgain();
    }
}
