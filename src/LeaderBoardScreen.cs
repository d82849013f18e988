/*
 * Shows a friends leaderboard of at most 50 rows. Once the enter transition ends, it clears the
 * old rows, blocks input and asks AY_Api for a new leaderboard. UpdateLBPool is the callback that
 * turns input back on and fills the list.
 */
using System.Collections.Generic;
using RalbeVex.Public;
using AYUI.UIFrame;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// LeaderBoardScreen
/// </summary>
public class LeaderBoardScreen : AY_ScreenView
{
  public RectTransform LBPool;
  public GameObject LBPrefab;

  private List<U_LBPrefab> AllLBs = new List<U_LBPrefab>();

  public override void OnLoad(object args)
  {
    base.OnLoad(args);
    AY_ViewManager.SetLoadingHud(true, 8);
  }

  public override void OnEnterEnd()
  {
    base.OnEnterEnd();
    UpdateLB();
  }

  void OnAndroidBackClick()
  {
    OnBtnBackClick();
  }

  void OnBtnInviteClick()
  {
    FBHelper.ShowInviteDlg();
  }

  void OnBtnBackClick()
  {
    viewManager.GotoScreenBack("HomeScreen");
  }

  public void UpdateLB()
  {
    // Destroying the rows from the last request keeps repeated calls from stacking duplicates.
    foreach (U_LBPrefab lb in AllLBs) Destroy(lb.gameObject);
    AllLBs.Clear();

    AY_ViewManager.main.SetDisable();
    AY_ViewManager.SetLoadingHud(true, 8);

    // Sends one less than the stored Level value, so a stored 7 requests with 6.
    int level = AY_Data.GetInt("apprecorder", "Level", 1) - 1;
    AY_Api.GetNewLeaderBoards("Level", UpdateLBPool, true, level);
  }

  public void UpdateLBPool(List<FBFriend> friends)
  {
    // Input and the loading display are restored even when the rows are not built.
    AY_ViewManager.main.SetEnable();
    AY_ViewManager.SetLoadingHud(false, 8);

    //just to recreate list.
    if (viewManager.GetCurrScreen() == this)
    {
      // Capped at 50 rows, and each row's rank is its one-based position, i + 1.
      int count = friends.Count > 50 ? 50 : friends.Count;
      for (int i = 0; i < count; i++)
      {
        U_LBPrefab info = Instantiate(LBPrefab).GetComponent<U_LBPrefab>();
        info.transform.SetParent(LBPool, true);
        info.transform.localScale = Vector3.one;

        AllLBs.Add(info);
        U_LBPrefab.Update(info, friends[i], i + 1);
      }
    }
  }
}
