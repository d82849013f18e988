/*
 * Dialog that reads a cheat code from its input field, clears the field, and passes any non-empty
 * text to GameCheat.ExecuteCheatCode.
 */
using AYUI.UIFrame;
using RalbeVex.Public;

using UnityEngine;
using UnityEngine.UI;

using SimpleJSON;

public class CheatDialog : AY_DialogView
{
    public InputField CheatInputField;

    void OnBtnDoCheatClick()
    {
        CheatInput();
    }

    void CheatInput()
    {
        string inputString = CheatInputField.text;
        CheatInputField.text = string.Empty;
        if (!string.IsNullOrEmpty(inputString))
        {
            GameCheat.ExecuteCheatCode(inputString, true);
        }
    }

}
