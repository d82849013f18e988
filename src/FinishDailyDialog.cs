/*
 * Dialog shown when a daily puzzle is finished. Loading fills a random title and two reward texts
 * from app parameters and reads the time left until the next daily. When m_HasVedioAds is set,
 * FixedUpdate re-reads the ad parameters and the current level's ad-watched flag each step,
 * advances the countdown, and decides which of the prompt, timer, new-daily button and watch-ad
 * button show. The watch-ad button goes through AY_AdsUtils.ShowRewardAd, whose callback
 * SaveTheRecord either stores a per-level watched flag in "dailyrecorder" or re-enables the
 * button.
 */
using RalbeVex.Public;
using AYUI;
using AYUI.UIFrame;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class FinishDailyDialog : AY_DialogView
{
    [SerializeField]
    private bool m_HasVedioAds;
    [SerializeField]
    private Text m_AdRewardHintText;
    [SerializeField]
    private Text m_GradeText;
    [SerializeField]
    private Text m_PromptText;
    [SerializeField]
    private Text m_TimeText;
    [SerializeField]
    private Text m_BonuesText;
    [SerializeField]
    private GameObject m_WatchAdButton;
    [SerializeField]
    private GameObject m_NewDailyButton;

    /// <summary>
    /// Stays -1 until load. Any value at or below zero makes UpdateCountDownText fetch it again.
    /// </summary>
    private float dailySurplusTime = -1f;
    bool isAdWatchedAlready;
    private string[] Titles;
    private string timeShow;
    /// <summary>
    /// Suffix of the per-level key. For example, daily level 12 gives "Daily12AdWatched".
    /// </summary>
    private string AdWatched = "AdWatched";
    private Player.LevelWinInfo winInfo;
    [SerializeField]
    private string m_EnterBeginAudio = "AfterMain";

    public override void OnInit() {
        base.OnInit();
        Titles = AY_Localization.GetViewText("FinishDailyDialog", "DailyFinished1").Split('>');
    }

    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        winInfo = args as Player.LevelWinInfo;
        UpdateView();
        dailySurplusTime = GameUtils.DailySurplusTime();
    }

    public override void OnEnterBegin()
    {
        base.OnEnterBegin();
        if(!string.IsNullOrEmpty(m_EnterBeginAudio)) {
            AY_AudioMgr.PlaySound(m_EnterBeginAudio);
        }
    }

    private void OnBtnPuzzleClick()
    {
        AY_GTA.TrackeventDailyLevelEnter(GameApp.player.GetDailyLevelState(), "FinishDailyDialog");
        GameApp.player.SaveDailyTopReachedLevel();
        // closeDetail 9 marks a close through the Puzzle button.
        closeDetail = 9;
        NormalClose();
    }

    private void OnBtnAfterFinishDailyClick()
    {
        NormalClose();
    }

    private void OnBtnWatchAdClick()
    {
        if (m_WatchAdButton != null) {
            // The button is made non-interactive so repeated taps cannot start a second ad.
            // SaveTheRecord re-enables it only for a non-zero tag.
            m_WatchAdButton.GetComponent<AY_Button>().interactable = false;
        }
        AY_AdsUtils.ShowRewardAd(SaveTheRecord);
    }

    private void UpdateView()
    {
        if (m_GradeText != null)
        {
            m_GradeText.text = Titles[Random.Range(0, Titles.Length)];
        }

        int dp_reward_hint = AY_Data.GetInt("appparams", "dp_reward_hint", ParamsUtils.GetDefault<int>("dp_reward_hint"));

        if (m_BonuesText != null)
        {
            // A value below 1 clears the text, exactly 1 uses the Single string, and more uses
            // Plural, with the count as {0}. The ad hint below follows the same rule.
            if (dp_reward_hint < 1)
                m_BonuesText.text = string.Empty;
            else if (dp_reward_hint == 1)
                m_BonuesText.text = string.Format(AY_Localization.GetViewText("FinishDailyDialog", "DailyFinished3_Single"), dp_reward_hint);
            else
                m_BonuesText.text = string.Format(AY_Localization.GetViewText("FinishDailyDialog", "DailyFinished3_Plural"), dp_reward_hint);
        }

        int rv_reward = AY_Data.GetInt("appparams", "rv_reward", ParamsUtils.GetDefault<int>("rv_reward"));
        if (m_AdRewardHintText != null)
        {
            if (rv_reward < 1)
                m_AdRewardHintText.text = string.Empty;
            else if (rv_reward == 1)
                m_AdRewardHintText.text = string.Format(AY_Localization.GetViewText("FinishDailyDialog", "AdRewardHint_Single"), rv_reward);
            else
                m_AdRewardHintText.text = string.Format(AY_Localization.GetViewText("FinishDailyDialog", "AdRewardHint_Plural"), rv_reward);
        }
    }

    /// <summary>
    /// Reads "item_count" from the reward-ad data as an integer.
    /// </summary>
    private int GetAdRewardHintCount() {
        JSONNode node = AY_AdsUtils.GetRewardAdData();
        return node["item_count"].AsInt;
    }

    void FixedUpdate()
    {
        // Without m_HasVedioAds none of the following runs, and the prompt, timer and buttons keep
        // their scene state.
        if (!m_HasVedioAds) return;

        int dp_ad = AY_Data.GetInt("appparams", "dp_ad", ParamsUtils.GetDefault<int>("dp_ad"));
        int dp_ad_btn = AY_Data.GetInt("appparams", "dp_ad_btn", ParamsUtils.GetDefault<int>("dp_ad_btn"));
        isAdWatchedAlready = IsDailyAdWatched();
        // The countdown also writes DailyFinished2A into the prompt, and the branches below then
        // overwrite the prompt.
        UpdateCountDownText();
        // An effective daily level always shows the new-daily button. Otherwise, when dp_ad is 0,
        // the watch-ad button shows only if the ad is unwatched, the current daily level is at
        // least DailyTopReachedLevel, and dp_ad_btn is 1; else the timer shows. A non-zero dp_ad
        // never shows the watch-ad button.
        if (dp_ad == 0)
        {
            if (GameApp.levelMgr.IsEffectiveDailyLevel)
            {
                m_PromptText.text = AY_Localization.GetViewText("FinishDailyDialog", "DailyFinished2B");
                m_TimeText.gameObject.SetActive(false);
                m_NewDailyButton.SetActive(true);
                m_WatchAdButton.SetActive(false);
            }
            else
            {
                if (!isAdWatchedAlready && GameApp.levelMgr.CurrentDailyLevel >= GameApp.player.DailyTopReachedLevel && dp_ad_btn == 1)
                {
                    m_PromptText.text = AY_Localization.GetViewText("FinishDailyDialog", "DailyFinished2A");
                    m_TimeText.gameObject.SetActive(false);
                    m_NewDailyButton.SetActive(false);
                    m_WatchAdButton.SetActive(true);
                }
                else
                {
                    m_PromptText.text = AY_Localization.GetViewText("FinishDailyDialog", "DailyFinished2A");
                    m_TimeText.gameObject.SetActive(true);
                    m_NewDailyButton.SetActive(false);
                    m_WatchAdButton.SetActive(false);
                }
            }
        }
        else
        {
            if (GameApp.levelMgr.IsEffectiveDailyLevel)
            {
                m_PromptText.text = AY_Localization.GetViewText("FinishDailyDialog", "DailyFinished2B");
                m_TimeText.gameObject.SetActive(false);
                m_NewDailyButton.SetActive(true);
                m_WatchAdButton.SetActive(false);
            }
            else
            {
                m_PromptText.text = AY_Localization.GetViewText("FinishDailyDialog", "DailyFinished2A");
                m_TimeText.gameObject.SetActive(true);
                m_NewDailyButton.SetActive(false);
                m_WatchAdButton.SetActive(false);
            }
        }
    }

    void SaveTheRecord(int adTag)
    {
        // Tag 0 stores the watched flag for the current daily level, which the next FixedUpdate
        // reads through IsDailyAdWatched. Any other tag makes the button tappable again after one
        // second.
        if (adTag == 0) {
            int levelId = GameApp.levelMgr.CurrentDailyLevel;
            string key = "Daily" + levelId + AdWatched;
            AY_Data.SetBool("dailyrecorder", key, true, true);
        }
        else {
            WaitForSecondsDo(1f, () =>
            {
                if (m_WatchAdButton != null) {
                    m_WatchAdButton.GetComponent<AY_Button>().interactable = true;
                }
            });
        }
    }

    private bool IsDailyAdWatched()
    {
        string key = "Daily" + GameApp.levelMgr.CurrentDailyLevel + AdWatched;
        return AY_Data.GetBool("dailyrecorder", key, false);
    }

    private void UpdateCountDownText()
    {
        // This is called from FixedUpdate, where Time.deltaTime equals the fixed timestep. Once
        // the value reaches zero it is read again from GameUtils.DailySurplusTime.
        if (dailySurplusTime > 0)
        {
            dailySurplusTime -= Time.deltaTime;
            timeShow = getTime(dailySurplusTime);
            m_TimeText.text = AY_Localization.GetViewText("FinishDailyDialog", "DailyFinished3_Time") + timeShow;
            m_PromptText.text = AY_Localization.GetViewText("FinishDailyDialog", "DailyFinished2A");
        }
        else
        {
            dailySurplusTime = GameUtils.DailySurplusTime();
        }
    }

    /// <summary>
    /// For example, 3725.5 s gives hour 1, minute floor(62.09 % 60) = 2 and second floor(5.5) = 5,
    /// so "01:02:05". Hours wrap at 24, so 90000 s shows "01:00:00".
    /// </summary>
    private string getTime(float time)
    {
        if (time < 0) return "00:00:00";
        string temp = string.Empty;
        int hour = Mathf.FloorToInt((time / 60 / 60) % 24);
        temp += hour.ToString().PadLeft(2, '0');
        int minute = Mathf.FloorToInt((time / 60) % 60);
        temp += ":" + minute.ToString().PadLeft(2, '0');
        int second = Mathf.FloorToInt(time % 60);
        temp += ":" + second.ToString().PadLeft(2, '0');
        return temp;
    }

    /// <summary>
    /// Regaining focus re-reads the remaining time, so time spent away from the app is reflected.
    /// </summary>
    private void OnApplicationFocus(bool isFocus)
    {
        if (isFocus)
        {
            dailySurplusTime = GameUtils.DailySurplusTime();
        }
    }
}
