/*
 * Asks the player to allow notifications in return for hints. On load it shows the nt_gift_hint
 * reward count. On confirm it closes, then records that the prompt was answered, registers local
 * notifications and grants that many hints.
 */
using RalbeVex.Public;
using UnityEngine;
using UnityEngine.UI;

public class NotificationRequestDialog : AYUI.UIFrame.AY_DialogView
{
	[SerializeField]
    private Text m_InfoText = null;

    public override void OnLoad(object args)
    {
        base.OnLoad(args);

        int hint = AY_Data.GetInt("appparams", "nt_gift_hint", ParamsUtils.GetDefault<int>("nt_gift_hint"));
        // Counts of 1 or less, including 0 and negatives, use the singular text; 2 or more use the
        // plural one.
        if (hint <= 1)
        {
            m_InfoText.text = string.Format(AY_Localization.GetViewText("NotificationRequestDialog", "NotificationRequest_Single"), hint);
        }
        else
        {
            m_InfoText.text = string.Format(AY_Localization.GetViewText("NotificationRequestDialog", "NotificationRequest_Plural"), hint);
        }
    }

	void OnBtnEnterClick()
    {
        viewManager.CloseCurrDialogByDef();

        // The steps below run 0.6 seconds after the close is requested. The reward count is read
        // again at that point, so a count of 5 grants 5 hints with the id "5_0".
        GameUtils.WaitForSecondsDo(0.6f, ()=> {
			AY_Data.SetBool("eventrecorder","NotificationRequestPop", true,true);
			AY_Notification.RegisterLocal(null);
			int hintCount = AY_Data.GetInt("appparams", "nt_gift_hint", ParamsUtils.GetDefault<int>("nt_gift_hint"));
			HintMgr.IncreaseHint(hintCount,3,hintCount+"_0", 1);
		});
    }
}
