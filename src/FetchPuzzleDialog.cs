/*
 * Takes a puzzle ID typed by the player, cleans it to at most eight uppercase letters and digits,
 * and requests that puzzle. A click waits one frame, then rejects the request if there is no
 * network or fewer than four characters; otherwise it starts the animated "fetching" text and
 * calls AY_Puzzle.FetchPuzzle. isFetching and currentFetchingID tie each reply to the latest
 * request, so replies for older IDs are dropped. A successful reply parses the level JSON and
 * moves to the play screen. Failures stop the animation and show a bar that fades itself out, and
 * lastInput lets the typed text be restored after the app resumes.
 */
using System.Collections;
using RalbeVex.Public;
using AYUI.UIFrame;
using UnityEngine;
using UnityEngine.UI;

public class FetchPuzzleDialog : AY_DialogView
{
    public SimpleInput PuzzleIDInput;
    public GameObject FetchFailedBar;
    public Text FetchingText;

    /// <summary>
    /// True from the start of a request until the reply for currentFetchingID arrives. It blocks
    /// the pause/resume handling and repeat clicks for the same ID.
    /// </summary>
    private bool isFetching;
    private string currentFetchingID = string.Empty;
    private string lastInput = string.Empty;
    private Coroutine failedBarCoroutine;

    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        FetchIDInputFieldInit();

        FetchingText.gameObject.SetActive(false);
        FetchFailedBar.SetActive(false);
    }

    public override void OnEnterEnd()
    {
        base.OnEnterEnd();
        PuzzleIDInput.ActivateInputField();
        viewManager.SetDisable(1f);
    }

    protected override void NormalClose()
    {
        PuzzleIDInput.DeactivateInputField(false);
        base.NormalClose();
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // While a fetch is pending, pausing or resuming leaves the input field as it is.
        if (isFetching) return;

        if (pauseStatus)
        {
            PuzzleIDInput.DeactivateInputField(false);
        }
        else
        {
            // On resume the field is refilled from lastInput, the last cleaned value, and
            // refocused half a second later.
            SetDisable(1f);
            GameUtils.WaitForSecondsDo(0.5f, () =>
                {
                    PuzzleIDInput.text = lastInput;
                    PuzzleIDInput.ActivateInputField();
                });
        }
    }

    void OnBtnFetchPuzzleClick()
    {
        // Clicking again with the same ID while its request is pending does nothing. A different
        // ID starts a new request, and the earlier reply is then ignored because currentFetchingID
        // has changed.
        if (isFetching && PuzzleIDInput.text == currentFetchingID) return;
        if (PuzzleIDInput.text.Length == 0) return;
        PuzzleIDInput.DeactivateInputField(false);

        // The checks and the request run one frame later, after the input field has been
        // deactivated.
        GameUtils.WaitForFramesDo(1, () =>
            {
                FetchFailedBar.SetActive(false);
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    FetchingText.gameObject.SetActive(false);
                    OpenFetchFailedBar(0);
                    return;
                }
                // The cleaner caps input at 8 characters, so accepted IDs are 4 to 8 long. For
                // example, "AB1" shows failure type 1 without sending anything.
                if (PuzzleIDInput.text.Length < 4)
                {
                    FetchingText.gameObject.SetActive(false);
                    OpenFetchFailedBar(1);
                    return;
                }
                // Started by name so that ServiceError and NotExistError can stop it with
                // StopCoroutine("FindingTextAnim").
                StartCoroutine("FindingTextAnim");

                string puzzleID = PuzzleIDInput.text;
                GameApp.player.fetchedPuzzleID = puzzleID;
                currentFetchingID = puzzleID;
                isFetching = true;
                AY_Puzzle.FetchPuzzle(puzzleID, (result, leveljsn) =>
                    {
                        // A reply for an older ID returns before clearing isFetching, so only the
                        // current request's reply ends the fetching state.
                        if (puzzleID != currentFetchingID) return;
                        isFetching = false;
                        // If this instance is no longer the dialog registered as
                        // "FetchPuzzleDialog", the reply is dropped after isFetching is cleared.
                        if (viewManager.GetDialog("FetchPuzzleDialog") != this) return;

                        // Result 0 carries the level JSON, 1 is handled as a missing puzzle and 2
                        // as a service error.
                        if (result == 0)
                        {
                            GameApp.player.fetchedPuzzle = new LevelInfo();
                            // JSON that fails to parse is reported in the same way as a puzzle
                            // that does not exist.
                            bool parseResult = GameApp.player.fetchedPuzzle.FromJson(leveljsn);
                            if (!parseResult) {
                                NotExistError();
                            } else {
                                GameApp.Mode = GameMode.Fetched;
                                AY_ViewManager.main.CloseCurrDialogByDef();
                                AY_ViewManager.main.GotoScreenForward("PlayGroundScreen");
                            }
                        }
                        else if (result == 1)
                        {
                            NotExistError();
                        }
                        else if (result == 2)
                        {
                            ServiceError();
                        }
                    });
            });
    }

    private void ServiceError()
    {
        StopCoroutine("FindingTextAnim");
        FetchingText.gameObject.SetActive(false);
        OpenFetchFailedBar(2);
    }

    private void NotExistError()
    {
        StopCoroutine("FindingTextAnim");
        FetchingText.gameObject.SetActive(false);
        OpenFetchFailedBar(1);
    }

    /// <summary>
    /// errortype 0 means no network, 1 means an invalid or missing puzzle and 2 means a service
    /// error. Any running auto-close is stopped first, so a new error restarts the timer instead of
    /// running two timers on the same bar.
    /// </summary>
    private void OpenFetchFailedBar(int errortype)
    {
        if (errortype == 0)
            FetchFailedBar.GetComponentInChildren<Text>(true).text = AY_Localization.GetText("NetUnreachable");
        else if (errortype == 1)
            FetchFailedBar.GetComponentInChildren<Text>(true).text = AY_Localization.GetText("FindPuzzle4");
        else if (errortype == 2)
            FetchFailedBar.GetComponentInChildren<Text>(true).text = AY_Localization.GetText("FindPuzzle5");
        if (failedBarCoroutine != null)
        {
            StopCoroutine(failedBarCoroutine);
        }
        failedBarCoroutine = StartCoroutine(AutoCloseFetchFailedBar());
    }

    /// <summary>
    /// Fades the bar in from alpha 0 over 0.5 s, holds it for 5 s, fades it to 0.01 over 0.5 s,
    /// then hides it after 0.6 s. That is about 6.1 s in all.
    /// </summary>
    private IEnumerator AutoCloseFetchFailedBar()
    {
        FetchFailedBar.SetActive(true);
        FetchFailedBar.GetComponent<CanvasGroup>().alpha = 1f;
        AY_Tween.UGUIFadeFrom(FetchFailedBar, AY_Tween.Hash("alpha", 0, "time", 0.5f, "easetype", AY_Tween.EaseType.linear));
        yield return new WaitForSeconds(5f);
        AY_Tween.UGUIFadeTo(FetchFailedBar, AY_Tween.Hash("alpha", 0.01f, "time", 0.5f, "easetype", AY_Tween.EaseType.linear));
        yield return new WaitForSeconds(0.6f);
        FetchFailedBar.SetActive(false);
    }

    /// <summary>
    /// Every 0.5 s the text cycles through "text.", "text.." and "text...", then wraps. It runs
    /// until stopped by name.
    /// </summary>
    private IEnumerator FindingTextAnim()
    {
        FetchingText.gameObject.SetActive(true);
        string text = AY_Localization.GetText("FindPuzzle3");
        string[] tail = new string[] { ".", "..", "..." };
        int index = 0;
        while (true)
        {
            FetchingText.text = text + tail[index];
            index++;
            if (index == tail.Length) index = 0;
            yield return new WaitForSeconds(0.5f);
        }
    }

    private void FetchIDInputFieldInit()
    {
        // Each edit is uppercased, stripped to A-Z and 0-9, and cut to 8 characters. For example,
        // "ab-12 cd99x" becomes "AB12CD99X" and then "AB12CD99".
        PuzzleIDInput.onValueChanged = (input) =>
        {
            string strRet = string.Empty;
            string temp = input.ToUpper();
            for (int i = 0; i < temp.Length; i++)
            {
                if ((temp[i] >= 'A' && temp[i] <= 'Z') || (temp[i] >= '0' && temp[i] <= '9'))
                {
                    strRet += temp[i];
                }
            }
            // limit length to 8.
            if (strRet.Length > 8) strRet = strRet.Substring(0, 8);
            // if not valid, reset text
            if (strRet != PuzzleIDInput.text) PuzzleIDInput.text = strRet;
            // This is the value the resume handler writes back into the field.
            lastInput = strRet;
        };
    }
}
