/*
 * Runs a short survey in three panels: start, questions and a final rate panel. Start shows the
 * first question. Each answer is tracked, and after a 0.3 second pause the next question or the
 * rate panel appears. The titles array supplies the start title at index 0, question titles from
 * index 1, and the rate title as its last entry. cmplCount counts answered questions and is
 * reported when the player rates or closes. currQuestionIdx and currToggleGroup always refer to
 * the question on screen, and only that question's toggle group has the selection listener
 * attached.
 */
using System.Collections;
using System.Collections.Generic;
using RalbeVex.Public;
using AYUI;
using AYUI.UIFrame;
using UnityEngine;
using UnityEngine.UI;

using SimpleJSON;

public class QuestionnaireDialog : AY_DialogView
{
    [SerializeField]
    bool m_PreloadStreamAsset;
    [SerializeField]
    GameObject[] m_QuestionItems = new GameObject[0];

    [SerializeField]
    Text m_StartTitleText;
    [SerializeField]
    Text m_QuestionTitleText;
    [SerializeField]
    Text m_RateTitleText;

    [SerializeField]
    Text m_StartHintText;
    [SerializeField]
    Text m_RateInfoText;
    [SerializeField]
    Text m_RateHintText;

    [SerializeField]
    GameObject m_StartObject;
    [SerializeField]
    GameObject m_QuestionObject;
    [SerializeField]
    GameObject m_RateObject;
    [SerializeField]
    GameObject m_Bar;

    [SerializeField]
    GameObject m_BtnNext;
    [SerializeField]
    Sprite[] m_BtnNextSprite;
    [SerializeField]
    Text m_BtnNextText;
    [SerializeField]
    Color[] m_BtnNextTextColor;

    /// <summary>
    /// Localized titles for the current language: entry 0 is the start panel, entries 1 through the
    /// question count belong to the questions, and the last entry is the rate panel.
    /// </summary>
    JSONArray titles;

    int currQuestionIdx = -1;
    AY_ToggleGroup currToggleGroup;

    /// <summary>
    /// Rises by one each time NextQuestion finishes, so it equals the number of questions answered
    /// before the dialog closed.
    /// </summary>
    int cmplCount = 0;

    public override void OnLoad(object args)
    {
        base.OnLoad(args);

        // Passing true also finds loaders on inactive children, so pictures on hidden question
        // panels start loading at once.
        if (m_PreloadStreamAsset)
        {
            var loaders = GetComponentsInChildren<StreamTextureLoader>(true);
            foreach (var loader in loaders)
            {
                loader.Load();
            }
        }

        titles = AY_Data.GetJsonNode(AY_Localization.Language, viewName)["QuTitles"].AsArray;

        m_StartObject.SetActive(true);
        m_QuestionObject.SetActive(false);
        m_RateObject.SetActive(false);

        for (int i = 0; i < m_QuestionItems.Length; i++)
        {
            m_QuestionItems[i].SetActive(false);
        }
        // Indexing the first item assumes m_QuestionItems holds at least one entry.
        m_QuestionItems[0].SetActive(true);

        m_StartTitleText.text = titles[0];

        int hint = AY_Data.GetInt("appparams", "qu_reward", ParamsUtils.GetDefault<int>("qu_reward"));
        // A qu_reward of 1 or less, including 0, picks the singular texts; the rate info text is
        // optional and skipped when not assigned.
        if (hint <= 1)
        {
            m_StartHintText.text = string.Format(AY_Localization.GetViewText("QuestionnaireDialog", "QuStartHint_Single"), hint);
            if (m_RateInfoText != null)
            {
                m_RateInfoText.text = AY_Localization.GetViewText("QuestionnaireDialog", "QuRateInfo_Single");
            }
            m_RateHintText.text = string.Format(AY_Localization.GetViewText("QuestionnaireDialog", "QuRateHint_Single"), hint);
        }
        else
        {
            m_StartHintText.text = string.Format(AY_Localization.GetViewText("QuestionnaireDialog", "QuStartHint_Plural"), hint);
            if (m_RateInfoText != null)
            {
                m_RateInfoText.text = AY_Localization.GetViewText("QuestionnaireDialog", "QuRateInfo_Plural");
            }
            m_RateHintText.text = string.Format(AY_Localization.GetViewText("QuestionnaireDialog", "QuRateHint_Plural"), hint);
        }

        RateHelper.HandleQuestionnaireBegin();
    }

    /// <summary>
    /// Shows the item at currQuestionIdx, hooks its toggle group, and points the progress bar at
    /// the same index. For example, currQuestionIdx 2 uses titles[3].
    /// </summary>
    void CommitQuestion()
    {
        m_QuestionItems[currQuestionIdx].SetActive(true);
        currToggleGroup = m_QuestionItems[currQuestionIdx].GetComponentInChildren<AY_ToggleGroup>();
        currToggleGroup.onValueChanged.AddListener(OnQuestionSelectChanged);
        m_QuestionTitleText.text = titles[currQuestionIdx + 1];
        m_Bar.GetComponent<AY_ToggleGroup>().SelectedIndex = currQuestionIdx;
    }

    /// <summary>
    /// Index 0 of the sprite and color arrays styles the disabled state and index 1 the enabled
    /// state, so both arrays need two entries.
    /// </summary>
    void SetBtnNextState(bool enabled = false)
    {
        if (m_BtnNext != null) // Optional UI
        {
            if (enabled)
            {
                m_BtnNext.GetComponent<Image>().sprite = m_BtnNextSprite[1];
                m_BtnNext.GetComponent<AY_Button>().interactable = true;
                m_BtnNextText.color = m_BtnNextTextColor[1];
            }
            else
            {
                m_BtnNext.GetComponent<Image>().sprite = m_BtnNextSprite[0];
                m_BtnNext.GetComponent<AY_Button>().interactable = false;
                m_BtnNextText.color = m_BtnNextTextColor[0];
            }
        }
    }

    IEnumerator NextQuestion()
    {
        // The wait gives the selected answer 0.3 seconds on screen, matching the SetDisable(0.3f)
        // call in OnQuestionSelectChanged.
        yield return new WaitForSeconds(0.3f);
        m_QuestionItems[currQuestionIdx].SetActive(false);
        // On the last question the rate panel replaces the question panel and the index stays put;
        // otherwise the index moves on and the next item is hooked.
        if (currQuestionIdx >= m_QuestionItems.Length - 1)
        {
            m_QuestionObject.SetActive(false);
            m_RateObject.SetActive(true);
            m_RateTitleText.text = titles[titles.Count - 1];
        }
        else
        {
            currQuestionIdx++;
            CommitQuestion();
        }

        cmplCount++;
    }

    void OnQuestionSelectChanged(int idx)
    {
        // While the group's isAllreadySelected flag is false, a change only enables the Next
        // button; nothing is submitted yet.
        if (!currToggleGroup.isAllreadySelected)
        {
            SetBtnNextState(true);
            return;
        }

        // The listener is removed before moving on so the finished question cannot submit a second
        // answer.
        currToggleGroup.onValueChanged.RemoveListener(OnQuestionSelectChanged);
        AY_AudioMgr.PlaySound("OnButtonClick");
        SetDisable(0.3f);
        RateHelper.TrackQuestionCmpl(currQuestionIdx, idx);
        StartCoroutine(NextQuestion());

        // This runs before the coroutine's wait ends, so currQuestionIdx still holds the answered
        // question. With 4 items, answering index 3 marks completion and sets the bar to 4, one
        // past the last question.
        if (currQuestionIdx >= m_QuestionItems.Length - 1)
        {
            RateHelper.HandleQuestionnaireCmpl();
            m_Bar.GetComponent<AY_ToggleGroup>().SelectedIndex = m_QuestionItems.Length;
        }
    }


    void OnBtnStartClick()
    {
        m_StartObject.SetActive(false);
        m_QuestionObject.SetActive(true);
        // CommitQuestion indexes items and titles with this value, so it must be set first.
        currQuestionIdx = 0;
        CommitQuestion();
    }

    /// <summary>
    /// Passes the chosen option as the answer value, as the toggle callback does.
    /// </summary>
    void OnBtnNextClick()
    {
        if (currToggleGroup.isAllreadySelected)
        {
            // The Next button is greyed out again before the answer goes through the same path as
            // a toggle change.
            SetBtnNextState(false);
            OnQuestionSelectChanged(currToggleGroup.SelectedIndex);
        }
    }

    void OnBtnRateClick()
    {
        viewManager.CloseCurrDialogByDef();
        RateHelper.HandleRateBtnClicked("btn_QuCmplRate");
        // The last argument is 1 only when every question was answered. With 5 items, a cmplCount
        // of 5 gives 1 and a cmplCount of 3 gives 0.
        RateHelper.TrackQuestionnaireCmpl("btn_rate", cmplCount, (cmplCount >= m_QuestionItems.Length) ? 1 : 0);
    }

    protected override void NormalClose()
    {
        base.NormalClose();
        // Closing by the X reports the same progress as rating, under the source name btn_x.
        RateHelper.TrackQuestionnaireCmpl("btn_x", cmplCount, (cmplCount >= m_QuestionItems.Length) ? 1 : 0);
    }

}
