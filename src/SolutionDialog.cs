/*
 * Confirms using a solution that costs sol_cost_hint hints. closeDetail is reset to 0 on load and
 * becomes 1 only when the use button closes the dialog.
 */
using RalbeVex.Public;
using UnityEngine;
using UnityEngine.UI;

public class SolutionDialog : AYUI.UIFrame.AY_DialogView
{
    [SerializeField]
    private Text m_solutionConfrim = null;

    int solCostHint = 1;

    public override void OnInit()
    {
        base.OnInit();
        AYUI.UIFrame.AY_ViewUtil.TransformFullParent(rectTransform);
    }

    public override void OnLoad(object args)
    {
        base.OnLoad(args);
		closeDetail = 0;
        solCostHint = AY_Data.GetInt("appparams", "sol_cost_hint", ParamsUtils.GetDefault<int>("sol_cost_hint"));
        string text = null;
        // A cost of 1 or less, including 0, selects the singular text.
        if (solCostHint <= 1)
        {
            text = string.Format(AY_Localization.GetViewText("SolutionDialog", "SolutionInfo_Single"), solCostHint);
        }
        else
        {
            text = string.Format(AY_Localization.GetViewText("SolutionDialog", "SolutionInfo_Plural"), solCostHint);
        }
        SetText(text);
    }

    void OnBtnUseSolutionClick()
    {
		closeDetail = 1; 
        NormalClose();
    }

    void SetText(string text)
    {
        m_solutionConfrim.text = text;
    }
}
