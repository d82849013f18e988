/*
 * Dialog shown after a puzzle is created. It displays a title picked at random from a localized
 * list, and it sets closeDetail to 1 when closed by Create or 0 when closed by Later before
 * closing.
 */
using RalbeVex.Public;
using AYUI;
using AYUI.UIFrame;
using AYUI.Utils;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class FinishCreatePuzzleDialog : AY_DialogView
{
    [SerializeField] private Text m_GradeText;

    private string[] Titles;
    private Player.LevelWinInfo winInfo;

    public override void OnInit()
    {
        base.OnInit();
        // The list is split once at init on '>'. For example, "A>B>C" gives three titles.
        Titles = AY_Localization.GetText("DailyFinished1").Split('>');
    }

    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        // Reset on every load, so a close by any other path reports 0, the same as Later.
        closeDetail = 0;
        winInfo = args as Player.LevelWinInfo;
        UpdateView();
    }

    private void OnBtnCreateClick()
    {
        closeDetail = 1;
        NormalClose();
    }

    private void OnBtnLaterClick()
    {
        closeDetail = 0;
        NormalClose();
    }

    private void UpdateView()
    {
        if (m_GradeText != null)
        {
            // Random.Range with int bounds excludes the maximum, so any index from 0 to Length-1
            // can be chosen.
            m_GradeText.text = Titles[Random.Range(0, Titles.Length)];
        }
    }
}
