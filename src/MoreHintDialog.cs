/*
 * Offers extra hints for sharing to Twitter or Facebook, or a route to the shop. Each share button
 * shows only while its "apprecorder" flag (TwitterShare or FBShare) is unset; otherwise its mask
 * object shows. A share click waits one frame, blocks input and calls ShareHelper.Share. On
 * success the button is swapped for its mask after setBtnDelay and, if the share carries a reward,
 * sa_gift_hint hints are granted after the same delay. On failure input is re-enabled. The texts
 * show the sa_gift_hint count in singular or plural form.
 */
using RalbeVex.Public;
using UnityEngine;
using UnityEngine.UI;
using AYUI;
using AYUI.UIFrame;
using SimpleJSON;

public class MoreHintDialog: AY_DialogView
{
    public GameObject FBShareMask;
    public GameObject FBSharebtn;
    public GameObject TwitterShareMask;
    public GameObject TwitterSharebtn;

    [SerializeField]
    private Text m_Share_FB_Gift;
    [SerializeField]
    private Text m_Share_TW_Gift;
    [SerializeField]
    private Text m_Info;

    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        // Both buttons are first set to the masked state and then set from the stored share flags.
        SetTWShareBtnEnable(false);
        SetFBShareBtnEnable(false);
        UpdateFBShareBtn();
        UpdateTWShareBtn();
        UpdateView();
    }

    void OnBtnShopClick()
    {
        AY_ViewManager.main.CloseCurrDialog(AY_EffectType.None);
        AY_ViewManager.main.PopupDialogByDef("ShopDialog");
    }

    /// <summary>
    /// Delay in seconds shared by both handlers and every instance. It is used both as the
    /// input-block length and as the wait before the button swap and the hint grant.
    /// </summary>
    static float setBtnDelay = 1f;
    public void OnBtnShareTClick()
    {
        GameUtils.WaitForFramesDo(1, () =>
            {
                AY_ViewManager.main.SetDisable(setBtnDelay);
                ShareHelper.Share(ShareHelper.Platform.Twitter, true, (success, hasReward) =>
                    {
                        if (success)
                        {
                            // Input is blocked again on success to cover the delayed button swap
                            // and hint grant.
                            AY_ViewManager.main.SetDisable(setBtnDelay);
                            GameUtils.WaitForSecondsDo(setBtnDelay, () =>
                                {
                                    SetTWShareBtnEnable(false);
                                });
                            if (hasReward)
                            {
                                GameUtils.WaitForSecondsDo(setBtnDelay, () => {
                                    // The reward amount is read when the hints are granted, not
                                    // when the button is clicked. For example, 2 gives the tag
                                    // "2_0".
                                    int hintCount = AY_Data.GetInt("appparams", "sa_gift_hint", ParamsUtils.GetDefault<int>("sa_gift_hint"));
                                    HintMgr.IncreaseHint(hintCount, 3, hintCount + "_0");
                                });
                            }

                        }
                        else
                        {
                            AY_ViewManager.main.SetEnable();
                        }
                    });
            });
    }

    public void OnBtnShareFClick()
    {
        GameUtils.WaitForFramesDo(1, () =>
            {
                AY_ViewManager.main.SetDisable(setBtnDelay);
                ShareHelper.Share(ShareHelper.Platform.Facebook, true, (success, hasReward) =>
                    {
                        if (success)
                        {
                            AY_ViewManager.main.SetDisable(setBtnDelay);
                            GameUtils.WaitForSecondsDo(setBtnDelay, () => {
                                SetFBShareBtnEnable(false);
                            });
                            if (hasReward)
                            {
                                GameUtils.WaitForSecondsDo(setBtnDelay, () => {
                                    int hintCount = AY_Data.GetInt("appparams", "sa_gift_hint", ParamsUtils.GetDefault<int>("sa_gift_hint"));
                                    HintMgr.IncreaseHint(hintCount, 3, hintCount + "_0");
                                });
                            }
                        }
                        else
                        {
                            viewManager.SetEnable();
                        }
                    });
            });
    }

    /// <summary>
    /// The mask and the button are always set to opposite states.
    /// </summary>
    void SetTWShareBtnEnable(bool enabled)
    {
        TwitterShareMask.SetActive(!enabled);
        TwitterSharebtn.SetActive(enabled);
    }

    void SetFBShareBtnEnable(bool enabled)
    {
        FBShareMask.SetActive(!enabled);
        FBSharebtn.SetActive(enabled);
    }

    void UpdateTWShareBtn()
    {
        bool twitterShared = GameApp.player.GetMeData<bool>("apprecorder", "TwitterShare", false);
        SetTWShareBtnEnable(!twitterShared);
    }

    void UpdateFBShareBtn()
    {
        bool fbShared = GameApp.player.GetMeData<bool>("apprecorder", "FBShare", false);
        SetFBShareBtnEnable(!fbShared);
    }

    void UpdateView()
    {
        int rwHint = AY_Data.GetInt("appparams", "sa_gift_hint", ParamsUtils.GetDefault<int>("sa_gift_hint"));
        // Any value of 1 or less, 0 included, uses the Single string. For example, 3 uses Plural.
        if(rwHint <= 1) {
            m_Share_FB_Gift.text = string.Format(AY_Localization.GetViewText("MoreHintDialog", "MoreHints3_Single"), rwHint);
            m_Share_TW_Gift.text = string.Format(AY_Localization.GetViewText("MoreHintDialog", "MoreHints3_Single"), rwHint);
        }
        else {
            m_Share_FB_Gift.text = string.Format(AY_Localization.GetViewText("MoreHintDialog", "MoreHints3_Plural"), rwHint);
            m_Share_TW_Gift.text = string.Format(AY_Localization.GetViewText("MoreHintDialog", "MoreHints3_Plural"), rwHint);
        }

        // The info text shows twice the per-share amount. For example, 2 per share shows 4.
        m_Info.text = string.Format(AY_Localization.GetViewText("MoreHintDialog", "MoreHints1"), rwHint + rwHint);
    }
}
