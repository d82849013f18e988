/*
 * Dialog whose connect button closes it with no effect and then calls
 * FBHelper.ConnectFBAndDoStackedOperation.
 */
using AYUI.UIFrame;

using UnityEngine;
using UnityEngine.UI;

public class FBDialog : AY_DialogView
{
    void OnBtnConnectFBClick()
    {
        viewManager.CloseCurrDialog(AY_EffectType.None);
        FBHelper.ConnectFBAndDoStackedOperation();
    }
}
