/*
 * Settings screen: sound toggle, version text, a logout button shown only while the Facebook
 * connection is live, and buttons that open other dialogs or support. A hidden cheat button
 * appears after many quick clicks on the cheat area. Facebook connect and disconnect listeners are
 * added on load and removed on unload.
 */
using UnityEngine;
using UnityEngine.UI;
using RalbeVex.Deprecated;
using AYUI.UIFrame;
using RalbeVex.Public;
using UnityEngine.Networking;

using SimpleJSON;

public class SettingDialog : AY_DialogView
{
    public GameObject CheatBtn;
    /// <summary>
    /// Static, so once cheat mode is unlocked it stays unlocked for every later SettingDialog
    /// instance while the process runs.
    /// </summary>
    private static bool ifCheat = false;

    public GameObject LogoutBtn;

    public AY_Toggle SoundToggle;
    public Text SoundText;
    public Text VerText;

    int cheatCount;
    float timer = 0;
    /// <summary>
    /// Number of clicks needed to unlock cheat mode; the 15 second window in DealCheat starts at
    /// the first click.
    /// </summary>
    public int ShowCheatClickCount = 30;

    public override void OnLoad(object args)
    {
        base.OnLoad(args);

        SetCheatMode();

        VerText.text = string.Format(AY_Localization.GetViewText("SettingDialog", "SettingVer"), AY_Data.GetString("appcfg", "ver_string"));

        // The toggle is on when sound is not muted.
        SoundToggle.isOn = !AY_AudioMgr.soundMute;
        UpdateSoundText();
        SoundToggle.onClick.AddListener(OnSoundToggleClick);

        // Sets the logout button from the current connection state; the listeners below then keep
        // it in step with later changes.
        SetLogoutByConnected();

        FBHelper.onFBConnect.AddListener(OnFBConnect);
        FBHelper.onFBDisconnect.AddListener(OnFBDisconnect);
    }

    public override void OnUnload()
    {
        FBHelper.onFBConnect.RemoveListener(OnFBConnect);
        FBHelper.onFBDisconnect.RemoveListener(OnFBDisconnect);

        base.OnUnload();
    }

    void OnFBConnect()
    {
        if (LogoutBtn != null)
        {
            LogoutBtn.SetActive(true);
        }
    }

    void OnFBDisconnect()
    {
        if (LogoutBtn != null)
        {
            LogoutBtn.SetActive(false);
        }
    }

    void SetLogoutByConnected()
    {
        if (FBHelper.FBConnector.CheckConnectedAndReach())
        {
            OnFBConnect();
        }
        else
        {
            OnFBDisconnect();
        }
    }

    void UpdateSoundText()
    {
        if (SoundText != null)
        {
            if (AY_AudioMgr.soundMute)
            {
                SoundText.text = AY_Localization.GetViewText("SettingDialog", "SettingSoundOff", "SOUND OFF");
            }
            else
            {
                SoundText.text = AY_Localization.GetViewText("SettingDialog", "SettingSoundOn", "SOUND ON");
            }
        }
    }

    void OnSoundToggleClick(string name)
    {
        AY_AudioMgr.soundMute = !SoundToggle.isOn;
        UpdateSoundText();
        // The click sound plays only when sound has just been turned on, so turning sound off
        // stays silent.
        if (AY_AudioMgr.soundMute == false)
        {
            AY_AudioMgr.PlaySound("OnButtonClick");
        }
    }

    void OnBtnOutSettingClick()
    {
        viewManager.GotoScreen("HomeScreen", GetEffectParam("HomeScreen", viewName, SCREEN_FORWARD));
    }

    void OnBtnCheatClick()
    {
        DealCheat();
    }

    void OnBtnHTPSettingClick()
    {
        AY_GTA.TrackeventTutorialView("howtoplay", "btn_HTPSetting");
        viewManager.PopupDialogByDef("HowToPlayDialog");
    }
    
    void OnBtnInviteClick()
    {
        FBHelper.ShowInviteDlg();
    }

    void OnBtnToAppConfigClick()
    {
        RateHelper.HandleRateBtnClicked("btn_ToAppConfig");
    }

    void OnBtnSupportClick()
    {
        AY_WebView.ShowSupport();
    }

    void OnBtnRedeemClick()
    {
        viewManager.PopupDialog("RedeemDialog");
    }

    void OnBtnSendEmailConfigClick()
    {
        AY_RalbeVex.SendSupportMail();
    }

    void OnBtnLogoutClick()
    {
        viewManager.PopupDialogByDef("LogoutDialog");
    }

    void OnBtnCheatDialogClick()
    {
        viewManager.PopupDialogByDef("CheatDialog");
    }

    void DealCheat()
    {
        if (!ifCheat)
        {
            // The first click starts the timer and counts as one.
            if (cheatCount == 0)
            {
                cheatCount++;
                timer = Time.time;
            }
            else if (Time.time - timer <= 15f && Time.time - timer >= 0f)
            {
                cheatCount++;
            }
            else
            {
                // A click after the window resets the count to 0 and is not counted itself, so the
                // next click starts a new window.
                cheatCount = 0;
            }

            // Reaching the threshold sets the static flag and shows the cheat button right away.
            if (cheatCount >= ShowCheatClickCount)
            {
                ifCheat = true;
                SetCheatMode();
            }
        }
    }

    void SetCheatMode()
    {
        if (ifCheat)
        {
            OpenCheatMode();
        }
        else
        {
            CloseCheatMode();
        }
    }

    void CloseCheatMode()
    {
        CheatBtn.SetActive(false);
    }

    void OpenCheatMode()
    {
        CheatBtn.SetActive(true);
    }
}
