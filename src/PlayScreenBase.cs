/*
 * Wires its CoreController's callbacks to the subclass's handlers once in OnInit, and adds the
 * hint listeners in OnLoad and removes them in OnUnload. When a word is right, it plays a sound,
 * and once all words are right it starts FinishLevelUp. AddWinView opens a dialog whose first
 * close attempt is cancelled, so the view closes only when the subclass calls CloseWinView, which
 * passes the dialog's closeDetail on to FinishWinViewClose. The banner is hidden when the screen
 * starts to exit.
 */
using System.Collections;
using UnityEngine;
using AYUI.UIFrame;
using RalbeVex.Public;
using RalbeVex.Private;

// A screen that plays a level on its CoreController: the board's events, the win view and the
// ad banner.
public abstract class PlayScreenBase : AY_ScreenView {
	[SerializeField]
	private CoreController m_CoreController;
	[SerializeField]
	private string m_ButtonClickAudio = "OnButtonClick";
	[SerializeField]
	private string m_WordRightAudio = "WordRight";

	public CoreController coreController { get { return m_CoreController; } }
	protected string buttonClickAudio { get { return m_ButtonClickAudio; } }
	protected AY_DialogView winView { get; private set; }

	public override void OnInit()
	{
		base.OnInit();
		// Plain assignment, so each callback holds only this screen's handler.
		m_CoreController.onWordRight = HandleWordRight;
		m_CoreController.onStuck = OnStuck;
		m_CoreController.onPressedStrChanged = OnPressedStrChanged;
		m_CoreController.onOverstep = OnCharClickOverstepped;
		m_CoreController.onRecordChanged = SaveRecordAction;
	}

	public override void OnLoad(object args)
	{
		base.OnLoad(args);
		HintMgr.onHintIncrease.AddListener(OnHintCountChanged);
		HintMgr.onHintDecrease.AddListener(OnHintCountChanged);
	}

	public override void OnExitBegin()
	{
		base.OnExitBegin();
		UpdateAdBannerByExit();
	}

	public override void OnUnload()
	{
		// Removing here what OnLoad added keeps an unloaded screen from reacting to hint changes.
		HintMgr.onHintIncrease.RemoveListener(OnHintCountChanged);
		HintMgr.onHintDecrease.RemoveListener(OnHintCountChanged);
		base.OnUnload();
	}

	void HandleWordRight(int wordIdx)
	{
		OnWordRight(wordIdx);
		// Checked after OnWordRight, so the subclass handles the last word before the finish
		// coroutine starts.
		if (coreController.IsAllWordRight()) {
			StartCoroutine(FinishLevelUp());
		}
	}

	protected virtual void OnWordRight(int wordIdx)
	{
		AY_AudioMgr.PlaySound(m_WordRightAudio);
	}

	protected abstract void OnStuck();
	protected abstract void OnPressedStrChanged();
	protected abstract void OnCharClickOverstepped();
	protected abstract void OnHintCountChanged(int count);
	protected abstract void SaveRecordAction(LevelRecord info);
	protected abstract void OnScreenBack();
	// Runs after the last word is right.
	protected abstract IEnumerator FinishLevelUp();
	// Runs once the win view is closed, with its close detail.
	protected abstract IEnumerator FinishWinViewClose(int detail);

	void OnAndroidBackClick()
	{
		OnScreenBack();
	}

	void OnBtnBackClick()
	{
		AY_AudioMgr.PlaySound(buttonClickAudio);
		OnScreenBack();
	}

	protected void AddWinView(string name, Hashtable effect, object args)
	{
		viewManager.PopupDialog(name, effect, args);
		// The dialog is looked up after it pops up, so the listener goes on the instance being
		// shown.
		winView = viewManager.GetDialog(name);
		winView.onBeginClose.AddListener(OnWinViewBeginClose);
	}

	// The win view stays open until the screen closes it (CloseWinView).
	protected virtual void OnWinViewBeginClose(int detail)
	{
		// The listener is removed first, so only this first close attempt is cancelled and the
		// close from CloseWinView goes through.
		winView.onBeginClose.RemoveListener(OnWinViewBeginClose);
		winView.CancelClose();
	}

	protected void CloseWinView(bool trackEnter, Hashtable effect)
	{
		// Read before CloseView, for example 1 from WinSubLevelDialog's continue button.
		int detail = winView.closeDetail;
		CloseView(winView, trackEnter, effect);
		StartCoroutine(FinishWinViewClose(detail));
	}

	protected void FitAdBanner(bool silence)
	{
		if (!AY_AdsUtils.IsRemoveAds()) {
			AY_AdMob.ShowBanner(silence);
		}
	}

	protected void UpdateAdBannerByEnter()
	{
		FitAdBanner(false);
	}

	protected void UpdateAdBannerByExit()
	{
		AY_AdMob.HideBanner();
	}
}
