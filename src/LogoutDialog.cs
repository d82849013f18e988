/*
 * Closes itself and disconnects Facebook when the logout button is pressed.
 */
using AYUI;
using AYUI.UIFrame;

public class LogoutDialog : AY_DialogView
{
    static void OnBtnLogoutFBClick()
    {
        AY_ViewManager.main.CloseCurrDialogByDef();
        FBHelper.DisConnectFB();
    }
}
