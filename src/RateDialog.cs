/*
 * Star-rating dialog that starts at five stars. OK closes it and routes a full five-star rating to
 * RateAppDialog and any lower rating to SendEmailDialog.
 */
using UnityEngine;
using UnityEngine.UI;
using RalbeVex.Deprecated;
using AYUI.UIFrame;
using RalbeVex.Public;
using UnityEngine.Networking;

public class RateDialog : AY_DialogView
{
    public Image[] RateStar;
    public Sprite WhiteStar;
    public Sprite YellowStar;

    int selectedLevel = 5;

    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        SetStarLevel(5);
    }

    void SetStarLevel(int level)
    {
        // RateStar needs at least five images. Stars whose index is below the level are yellow, so
        // level 3 colors indexes 0 to 2 yellow and 3 to 4 white.
        for (int i = 0; i < 5; i++)
        {
            RateStar[i].sprite = i < level ? YellowStar : WhiteStar;
        }
        selectedLevel = level;
    }

    void OnBtnStar5Click()
    {
        SetStarLevel(5);
    }

    void OnBtnStar4Click()
    {
        SetStarLevel(4);
    }

    void OnBtnStar3Click()
    {
        SetStarLevel(3);
    }

    void OnBtnStar2Click()
    {
        SetStarLevel(2);
    }

    void OnBtnStar1Click()
    {
        SetStarLevel(1);
    }

    void OnBtnOKClick()
    {
        closeDetail = 1;
        viewManager.CloseCurrDialog();
        if (selectedLevel < 5)
        {
            viewManager.PopupDialogByDef("SendEmailDialog");
        }
        else
        {
            viewManager.PopupDialogByDef("RateAppDialog");
        }
    }
}
