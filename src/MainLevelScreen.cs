/*
 * Lists the level packs in a grid, with a caption, a progress text and a locked or unlocked state
 * for each, plus an optional "coming soon" item at the end. OnLoad fills the grid and, when the
 * entry animation is enabled, hides it and blocks input. OnEnterBegin then starts a coroutine that
 * waits m_ItemsAnimDelay, shows the items with their animation and turns input back on. Clicking a
 * pack stores its one-based number in player.SelectedMainLevel and opens the sub-level screen.
 */
using RalbeVex.Public;
using AYUI;
using AYUI.UIFrame;
using UnityEngine;
using Hashtable = System.Collections.Hashtable;

public class MainLevelScreen : AY_ScreenView
{
  public enum DescContent
  {
    SizeAndScore,
    SizeAndCount
  }

  [SerializeField]
  AY_GridView m_GridView;

  [SerializeField]
  DescContent m_DescContent = DescContent.SizeAndScore;

  Sprite[] Icons;

  [SerializeField]
  bool m_PlayItemsAnimOnEnter = true;

  [SerializeField]
  float m_ItemsAnimDelay = 0.3f;

  [SerializeField]
  bool m_HasComingSoon = true;

  #region Local calculated properties

  LevelMgr levelMgr
  {
    get { return GameApp.levelMgr; }
  }

  Player player
  {
    get { return GameApp.player; }
  }

  #endregion

  public override void OnInit()
  {
    base.OnInit();

    m_GridView.Init();

    Icons = Resources.LoadAll<Sprite>("GameSprite/LevelIconSmall/");
  }

  public override void OnLoad(object args)
  {
    base.OnLoad(args);

    // Automatic item animation is off during loading and switched back on in OnEnterEnd, so only
    // the delayed coroutine plays the first animation.
    m_GridView.autoItemEnterAnim = false;
    if (m_PlayItemsAnimOnEnter)
    {
      m_GridView.alpha = 0;
      SetDisable();
    }

    InitGridView();
  }

  public override void OnUnload()
  {
    base.OnUnload();

    m_GridView.onItemPointerClick.RemoveListener(OnGridItemClick);
  }

  public override void OnEnterBegin()
  {
    base.OnEnterBegin();

    if (m_PlayItemsAnimOnEnter)
      StartCoroutine(PlayItemsAnim());
  }

  public override void OnEnterEnd()
  {
    m_GridView.autoItemEnterAnim = true;
    base.OnEnterEnd();
  }

  System.Collections.IEnumerator PlayItemsAnim()
  {
    yield return new WaitForSeconds(m_ItemsAnimDelay);
    m_GridView.alpha = 1;
    m_GridView.PlayItemsEnterAnim();
    SetEnable();
  }

  void InitGridView()
  {
    // show levels from start to last updated one.
    PackInfo[] packs = GameApp.levelMgr.packs;
    for (int i = 0; i < packs.Length; i++)
    {
      int nextId = i + 1;
      var caption = AY_Localization.GetViewText("MainLevelScreen", "MainLevelItemDesc");
      if (m_DescContent == DescContent.SizeAndCount)
        caption = string.Format(caption, packs[i].size.x, packs[i].size.y, packs[i].levelCount);
      else
        caption = string.Format(caption, packs[i].size.x, packs[i].size.y, packs[i].score);

      var extra = new Hashtable();
      extra["pack"] = packs[i];
      // progressState is 2 for complete, 1 for current and 0 for not started. With TopMainLevel 3,
      // packs 1 and 2 are complete, pack 3 shows TopSubLevel progress and later packs show 0,
      // unless this pack has reached packCount and TopLevel is past levelCount.
      if (nextId >= levelMgr.packCount && player.TopLevel > levelMgr.levelCount)
      {
        extra["progressState"] = 2;
        extra["progress"] = packs[i].levelCount + "/" + packs[i].levelCount;
      }
      else if (nextId < player.TopMainLevel)
      {
        extra["progressState"] = 2;
        extra["progress"] = packs[i].levelCount + "/" + packs[i].levelCount;
      }
      else if (nextId > player.TopMainLevel)
      {
        extra["progressState"] = 0;
        extra["progress"] = "0/" + packs[i].levelCount;
      }
      else
      {
        extra["progressState"] = 1;
        extra["progress"] = (player.TopSubLevel) + "/" + packs[i].levelCount;
      }
      // Icons are matched to packs by index, and a pack gets no icon when there are fewer sprites
      // than packs; a pack is unlocked when its one-based number is at most TopMainLevel.
      m_GridView.AddItem(packs[i].title, (Icons.Length > i) ? Icons[i] : null, caption, (i + 1 <= player.TopMainLevel), extra);
    }

    // add next item: Comming soon
    if (m_HasComingSoon)
    {
      // The click handler recognises this item by its caption text, so the caption and the check
      // in OnGridItemClick must stay identical.
      m_GridView.AddItem("coming soon", null, null, true);
    }

    // ScrollTo takes a zero-based index, hence TopMainLevel - 1.
    m_GridView.ScrollTo(player.TopMainLevel - 1);

    // Added on every load and removed in OnUnload; both sides must stay paired to avoid duplicate
    // click handlers.
    m_GridView.onItemPointerClick.AddListener(OnGridItemClick);
  }

  void OnGridItemClick(AY_GridView.GridItem item)
  {
    if (item.caption == "coming soon")
      return;

    AY_AudioMgr.PlaySound("OnButtonClick");
    // Grid indices are zero-based, while SelectedMainLevel is one-based.
    player.SelectedMainLevel = item.itemIndex + 1;
    viewManager.GotoScreen("SubLevelScreen", GetEffectParam("SubLevelScreen", viewName));
  }

  void OnAndroidBackClick()
  {
    OnBtnHomeClick();
  }

  void OnBtnHomeClick()
  {
    viewManager.GotoScreen("HomeScreen", GetEffectParam("HomeScreen", viewName, SCREEN_BACK));
  }
}
