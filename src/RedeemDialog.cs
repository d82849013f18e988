/*
 * Redeem-code entry. Typed text is forced to uppercase letters and digits as the player types.
 * Submitting sends the code to AY_Redeem and blocks input behind a loading HUD until the reply
 * arrives. Listeners added in OnLoad are removed in OnUnload.
 */
using UnityEngine;
using UnityEngine.UI;
using RalbeVex.Deprecated;
using AYUI.UIFrame;
using RalbeVex.Public;
using UnityEngine.Networking;


public class RedeemDialog : AY_DialogView
{
    public InputField CodeInputField;

    public override void OnLoad(object args)
    {
        base.OnLoad(args);

        CodeInputField.onValueChanged.AddListener(OnInputChanged);
        CodeInputField.onEndEdit.AddListener(OnInputEndEdit);
    }

    public override void OnUnload()
    {
        base.OnUnload();
        
        CodeInputField.onValueChanged.RemoveListener(OnInputChanged);
        CodeInputField.onEndEdit.RemoveListener(OnInputEndEdit);
    }

    protected override void NormalClose()
    {
        // The _closing flag makes repeated close requests do nothing after the first.
        if (!_closing)
        {
            _closing = true;
            onBeginClose.Invoke(closeDetail);
            viewManager.CloseDialog(viewName);
        }
    }

    void OnInputEndEdit(string s)
    {
        if (CodeInputField.placeholder != null && string.IsNullOrEmpty(s))
        {
            CodeInputField.placeholder.enabled = true;
        }
    }

    void OnInputChanged(string input)
    {
        if (string.IsNullOrEmpty(input))
        {
            return;
        }
        // Only A to Z and 0 to 9 survive after uppercasing, so "ab-1 c" becomes "AB1C".
        var upper = input.ToUpper();
        var result = string.Empty;
        for (int i = 0; i < upper.Length; i++)
        {
            if ((upper[i] >= 'A' && upper[i] <= 'Z') ||
                (upper[i] >= '0' && upper[i] <= '9'))
            {
                result += upper[i];
            }
        }

        // Writing the text back raises onValueChanged again; the second pass finds nothing to
        // change and returns here, which stops the loop.
        if (result == input)
        {
            return;
        }

        CodeInputField.text = result;
    }

    void OnBtnExcuteRedeemClick()
    {
        var input = CodeInputField.text;
        // An empty code does nothing and leaves the dialog enabled.
        if (input == string.Empty)
        {
            return;
        }

        SetDisable();
        AY_ViewManager.SetLoadingHud(true, 0);
        // The callback re-enables the dialog and the view manager and hides the HUD whatever ret
        // holds.
        AY_Redeem.FetchRedeem(input,(int ret)=>{
            SetEnable();
            AY_ViewManager.main.SetEnable();
            AY_ViewManager.SetLoadingHud(false, 8);
        });
    }
}
