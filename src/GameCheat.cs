/*
 * Applies a typed cheat code to GameApp.player, either a level jump or a toggle of one test flag,
 * then logs the result and shows it as a message when showResult is set.
 */
using AYUI.UIFrame;
using UnityEngine;

public static class GameCheat
{
    // Codes: gotolevel<N>, and onekey / winall / winmain / noinvite to switch Player's test flags.
    public static void ExecuteCheatCode(string code, bool showResult)
    {
        // Trimmed and lower-cased, so "OneKey " matches onekey.
        string c = code.Trim().ToLower();
        Player p = GameApp.player;
        int n;
        string msg;
        // Example: gotolevel12 gives Substring(9) = "12", so TopLevel and SelectedLevel become 12;
        // gotolevel0 or a missing number falls through to the unknown message.
        if (c.StartsWith("gotolevel") && int.TryParse(c.Substring(9), out n) && n > 0)
        {
            p.TopLevel = n;
            p.SelectedLevel = n;
            msg = "Progress set to level " + n;
        }
        else if (c == "onekey") msg = Flag("One key win", p._onekey_test = !p._onekey_test);
        else if (c == "winall") msg = Flag("All levels won panel", p._win_all_panel_test = !p._win_all_panel_test);
        else if (c == "winmain") msg = Flag("Main levels won panel", p._win_main_panel_test = !p._win_main_panel_test);
        else if (c == "noinvite") msg = Flag("No invitable friends", p._non_invitable_friends_test = !p._non_invitable_friends_test);
        else msg = "Unknown cheat code: " + code;
        Debug.Log("[cheat] " + msg);
        if (showResult) AY_ViewManager.ShowMessage("Cheat", msg);
    }

    /// <summary>
    /// Each toggle assigns the flag inside the call, so on is the flag's new value.
    /// </summary>
    static string Flag(string what, bool on)
    {
        return what + (on ? " on" : " off");
    }
}
