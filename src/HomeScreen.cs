/*
 * Drives the home screen: it keeps a hint counter label and a daily-puzzle logo in step with game
 * state, and sends button presses to other screens and dialogs through viewManager. OnInit runs
 * one-time work on a new version's first run, including an optional new-version dialog and a
 * level-record rebuild at version 500. OnLoad subscribes to HintMgr increase and decrease events,
 * and OnUnload removes them, so the two calls must stay paired. The daily-win dialog handling
 * works through the winDailyView field: while it is non-null, the Android back key is routed to
 * that dialog instead of sending the app to the background.
 */
using System;
using System.Collections;
using RalbeVex.Public;
using AYUI.UIFrame;
using AYUI;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// HomeScreen
/// </summary>
public class HomeScreen : AY_ScreenView
{
  public string m_PackScreenName = "MainLevelScreen";
  public Text HintCount;
  public bool m_CloseWinviewOnExit = true;
  public GameObject btnDaily;
  public GameObject logoDaily;
  public AY_ViewType m_SettingViewType;

  private AY_DialogView winDailyView = null;

  public override void OnInit()
  {
    base.OnInit();

    GameUtils.DailySurplusTime(); // make sure a daily level will not be skipped.
    if (GameApp.NewVersionFirstRun)
      OnNewVersionOnce();
  }

  public override void OnLoad(object args)
  {
    base.OnLoad(args);

    // The argument is ignored, so passing 0 just forces a first refresh from HintMgr.hintCount
    // before any event arrives.
    OnHintCountChanged(0);
    HintMgr.onHintIncrease.AddListener(OnHintCountChanged);
    HintMgr.onHintDecrease.AddListener(OnHintCountChanged);

    UpdateDailyPuzzleBtn();

    GameUtils.WaitForFramesDo(10, () => { });
  }

  private void OnApplicationFocus(bool isFocus)
  {
    // Regaining focus re-checks the daily level, because it can change while the app is in the
    // background.
    if (isFocus) UpdateDailyPuzzleBtn();
  }

  /// <summary>
  /// What to do on new version first run.
  /// </summary>
  private void OnNewVersionOnce()
  {
    int v = AY_Data.GetInt("appcfg", "ver");
    // The flag is keyed by version number, so this block runs once per stored version value.
    if (!AY_Data.GetBool("apprecorder", "VersionRun" + v, false))
    {
      AY_Data.SetBool("apprecorder", "VersionRun" + v, true);
      GameApp.player.TryFixProcess(); // Fix player process when user quit in process abnormally.

      int oldVer = AY_RalbeVex.GetVersionBeforeUpdate();
      // Versions are compared in steps of ten: ver 512 after 508 gives 51 > 50 and shows the
      // dialog, while 505 after 501 gives 50 = 50 and does not.
      if (Mathf.FloorToInt((float) v/10) > Mathf.FloorToInt((float) oldVer/10))
        GameApp.Instance.StartCoroutine(ShowNewVersionDialog());
    }

    // On version 500
    if (AY_Data.GetInt("appcfg", "ver") == 500)
      RecoverLevelData();
  }

  private void RecoverLevelData()
  {
    // recover record data, changed index 0 to 1.
    JSONNode json = new JSONNode();
    LevelInfo levelInfo = new LevelInfo();
    LevelRecord levelRecord = new LevelRecord();
    int curLevel = AY_Data.GetInt("apprecorder", "Level", 1);
    // Every level below the stored Level is marked solved with all cells revealed; when Level is 1
    // the loop does nothing.
    for (int i = 1; i < curLevel; i++)
    {
      json = GameApp.levelMgr.GetLevelInfo("levels", i);
      levelInfo.FromJson(json);
      levelRecord = GameApp.player.LoadLevelRecord(GameApp.Mode, i.ToString(), levelInfo);
      levelRecord.isSolved = true;
      for (int j = 0; j < levelRecord.revealed.Length; j++)
        levelRecord.revealed[j] = true;
      // The last argument is true only on the final pass (Level 4 gives true only at i = 3).
      AY_Data.SetString("hintrecorder", i.ToString(), levelRecord.ToString(), (i == curLevel - 1));
    }
  }

  private IEnumerator ShowNewVersionDialog()
  {
    viewManager.SetDisable(1.0f);
    // Waits slightly longer than the 1.0 s input disable above before popping the dialog.
    yield return new WaitForSeconds(1.1f);
    AY_ViewManager.main.PopupDialogByDef("NewVersionDialog");
  }

  public override void OnUnload()
  {
    HintMgr.onHintIncrease.RemoveListener(OnHintCountChanged);
    HintMgr.onHintDecrease.RemoveListener(OnHintCountChanged);

    base.OnUnload();
  }

  private void OnBtnFetchPuzzleClick()
  {
    viewManager.PopupDialogByDef("FetchPuzzleDialog");
  }

  private void OnBtnCreatePuzzleClick()
  {
    viewManager.GotoScreenForward("CreatePuzzleScreen");
  }

  private void OnBtnDailyLevelClick()
  {
    // Refreshes the logo first, so the check below and the visible state agree at click time.
    UpdateDailyPuzzleBtn();
    viewManager.SetDisable(1.0f);
    AY_GTA.TrackeventDailyLevelEnter(GameApp.player.GetDailyLevelState(), "HomeScreen");
    GameApp.player.SaveDailyTopReachedLevel();
    // A valid daily level switches to Daily mode and opens the playground; otherwise the failure
    // dialog is shown instead.
    if (GameApp.levelMgr.IsEffectiveDailyLevel)
    {
      GameApp.Mode = GameMode.Daily;
      GameApp.player.SelectedDailyLevel = GameApp.levelMgr.CurrentDailyLevel;
      viewManager.GotoScreen("PlayGroundScreen", GetEffectParam("PlayGroundScreen", viewName));
    }
    else
      viewManager.PopupDialogByDef("DailyFailedDialog");
  }

  /// <summary>
  /// Handles the daily-win dialog's begin-close once: it unsubscribes itself, re-enables the daily
  /// button and cancels the pending close, so it can close the dialog with its own effect.
  /// </summary>
  private void OnDailyWinBeginClose(int detail)
  {
    winDailyView.onBeginClose.RemoveListener(OnDailyWinBeginClose);
    btnDaily.GetComponent<AY_Button>().interactable = true;
    winDailyView.CancelClose();
    // The handler is declared as null first so the delegate can refer to itself and remove its own
    // subscription on the first close.
    UnityEngine.Events.UnityAction<int> winDailyViewClose = null;
    winDailyViewClose = delegate(int d)
    {
      winDailyView.onClose.RemoveListener(winDailyViewClose);
      GameApp.Mode = GameMode.Daily;
      viewManager.GotoScreen("PlayGroundScreen", GetEffectParam("PlayGroundScreen", viewName));
    };
    // The back button closes the dialog with effect 0 and stays on the home screen; a click uses
    // effect 1 and continues into the daily playground.
    if (detail == (int) AY_PopupBox.AY_PopupExitDetail.OnBackButton)
    {
      CloseView(winDailyView, true, GetEffectParam(viewName, "FinishDailyDialog", 0, SUB_VIEW_CLOSE));
    }
    else if (detail == (int) AY_PopupBox.AY_PopupExitDetail.OnClick)
    {
      winDailyView.onClose.AddListener(winDailyViewClose);
      CloseView(winDailyView, true, GetEffectParam(viewName, "FinishDailyDialog", 1, SUB_VIEW_CLOSE));
      winDailyViewClose(winDailyView.closeDetail);
    }
  }

  private void OnBtnLeaderBoardClick()
  {
    FBHelper.ShowLeaderBoard();
  }

  private void OnBtnSettingClick()
  {
    if (m_SettingViewType == AY_ViewType.Dialog)
    {
      viewManager.PopupDialogByDef("SettingDialog", GetEffectParam("SettingDialog", viewName, DIALOG_OPEN));
    }
    else
      viewManager.GotoScreen("SettingScreen", GetEffectParam("SettingScreen", viewName, SCREEN_BACK));
  }

  private void OnBtnShopClick()
  {
    viewManager.PopupDialogByDef("ShopDialog");
  }

  void OnBtnMainLevelClick()
  {
    AY_GTA.TrackeventStartClick("btn_MainLevel");
    viewManager.SetDisable(1.0f);
    viewManager.GotoScreen(m_PackScreenName, GetEffectParam(m_PackScreenName, viewName));
  }

  private void OnAndroidBackClick()
  {
    // While the daily-win dialog exists and accepts input, back acts as that dialog's back button;
    // otherwise the task is moved to the background.
    if (IsDailyWinState() && winDailyView.interactable)
      winDailyView.onBeginClose.Invoke((int) AY_PopupBox.AY_PopupExitDetail.OnBackButton);
    else
      AY_RalbeVex.MoveTaskToBack();
  }

  bool IsDailyWinState()
  {
    return winDailyView != null;
  }

  void OnHintCountChanged(int count)
  {
    if (HintCount != null)
    {
      HintCount.text = HintMgr.hintCount.ToString();
    }
  }

  public void UpdateDailyPuzzleBtn()
  {
    if (logoDaily != null)
      logoDaily.SetActive(GameApp.levelMgr.IsEffectiveDailyLevel);
    // The button itself always stays visible; only the logo reflects whether a daily level is
    // available.
    btnDaily.SetActive(true);
  }
}
