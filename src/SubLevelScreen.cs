/*
 * On load it fills the grid with the selected pack's levels, locks those past TopLevel, fetches
 * each thumbnail, and scrolls to the top level's row. A click stores the chosen level as
 * SelectedLevel and opens the play screen in Main mode.
 */
using AYUI;
using AYUI.UIFrame;
using RalbeVex.Public;
using UnityEngine;
using UnityEngine.UI;

// The levels of the chosen pack, each with its thumbnail; levels past TopLevel are locked.
public class SubLevelScreen : AY_ScreenView {
	[SerializeField]
	private AY_GridView m_GridView;
	[SerializeField]
	private Text m_TitleText;

	int firstLevel;

	public override void OnInit()
	{
		base.OnInit();
		// Clears any items left from a previous showing.
		m_GridView.Init();
	}

	public override void OnLoad(object args)
	{
		base.OnLoad(args);
		var player = GameApp.player;
		var levelMgr = GameApp.levelMgr;
		int pack = player.SelectedMainLevel;
		firstLevel = levelMgr.packs[pack - 1].firstLevel;
		m_TitleText.text = levelMgr.GetMainLevelTitle(pack);
		int count = levelMgr.packs[pack - 1].levelCount;
		for (int i = 0; i < count; i++) {
			// Captions count from 1 within the pack; with firstLevel 11 and TopLevel 13, levels 11
			// to 13 are unlocked.
			var item = m_GridView.AddItem((i + 1).ToString(), null, null, firstLevel + i <= player.TopLevel);
			var info = new LevelInfo();
			info.FromJson(levelMgr.GetLevelInfo("levels", firstLevel + i));
			LevelThumbnailCreater.instance.FetchThumbnail(info, true, sprite => {
				// The thumbnail can arrive after the grid has destroyed its items, and a destroyed
				// item tests false.
				if (item) {
					item.icon = sprite;
				}
			});
		}
		// Clamped to the pack; with TopLevel 20, firstLevel 11 and 8 levels, the index is 7, the
		// last item.
		m_GridView.ScrollTo(Mathf.Clamp(player.TopLevel - firstLevel, 0, count - 1));
		m_GridView.onItemPointerClick.AddListener(OnGridItemClick);
	}

	public override void OnUnload()
	{
		base.OnUnload();
		m_GridView.onItemPointerClick.RemoveListener(OnGridItemClick);
	}

	void OnGridItemClick(AY_GridView.GridItem item)
	{
		AY_AudioMgr.PlaySound("OnButtonClick");
		// itemIndex is the item's 0-based position, matching the order of AddItem above.
		GameApp.player.SelectedLevel = firstLevel + item.itemIndex;
		GameApp.Mode = GameMode.Main;
		viewManager.GotoScreen("PlayGroundScreen", GetEffectParam("PlayGroundScreen", viewName));
	}

	void OnAndroidBackClick()
	{
		OnBtnBackClick();
	}

	void OnBtnBackClick()
	{
		viewManager.GotoScreen("MainLevelScreen", GetEffectParam("MainLevelScreen", viewName, SCREEN_BACK));
	}
}
