using RalbeVex.Public;
using UnityEngine;

/// <summary>
/// Purchase-failure prompt for buy id args, which must be a boxed int or the cast in OnLoad throws.
/// Try again closes it and retries the purchase with HintMgr one frame later. Any other close
/// cancels that purchase.
/// </summary>
public class ShopFailedDialog : AYUI.UIFrame.AY_DialogView
{
    int id;

    public override void OnLoad(object args)
    {
        base.OnLoad(args);

        id = (int)args;
    }

    void OnBtnStoreTryAgainClick()
    {
        GameUtils.WaitForFramesDo(1, () => {
            viewManager.CloseCurrDialog();
        });
        
        // The UI stays disabled until HintMgr reports a result, which ShopDialog.OnBuyResult
        // handles by re-enabling it.
        AYUI.UIFrame.AY_ViewManager.main.SetDisable();
        AYUI.UIFrame.AY_ViewManager.SetLoadingHud(true, 8);

        GameUtils.WaitForFramesDo(1, () => {
            HintMgr.TryBuyAgain(id);
        });
    }

    protected override void NormalClose()
    {
        if (!_closing)
        {
            _closing = true;
            onBeginClose.Invoke(closeDetail);
            // The pending purchase is cancelled and the dialog closed only when _closeCancelled is
            // not set.
            if (!_closeCancelled)
            {
                HintMgr.CancelBuy(id);
                viewManager.CloseDialog(viewName, GetEffectParam(null, null, DIALOG_CLOSE));
            }
        }
    }
}
