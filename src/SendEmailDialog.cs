/*
 * Closes itself, then lets RateHelper handle the email button.
 */
using RalbeVex.Public;

public class SendEmailDialog : AYUI.UIFrame.AY_DialogView
{

    void OnBtnSendEmailWinClick()
    {
        viewManager.CloseCurrDialog();
		
		RateHelper.HandleEmailBtnClickedWithRate();
    }
}
