/*
 * Runs the play screen for one puzzle level in the three game modes (Main, Daily and Fetched),
 * sitting between the core puzzle controller, the player's saved progress and the view manager.
 * OnLoad calls InitCurrLevel, which clears the controller, builds a LevelInfo from the mode's data
 * source, loads the saved record and, two frames later, sets up answers and the hint UI.
 * OnEnterEnd then disables input and runs FinishInitCharBlocks, which plays the character enter
 * animation and afterwards re-enables input, opens the tutorial prompt and fires condition events.
 * OnWordRight stores winInfo once every word is right, FinishLevelUp opens the mode's win dialog,
 * and OnWinViewBeginClose with FinishWinViewClose choose between loading the next level in place
 * and moving to another screen. The title text follows the controller's pressed string, with
 * lastPressedString and titleFadeCoroutine shared between the press handler and the fade helpers.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using RalbeVex.Public;
using RalbeVexUnity.Public;
using AYUI.UIFrame;
using AYUI;

public class PlayGroundScreen : PlayScreenBase {
	/// <summary>
	/// Chooses how GetTitleDefault builds the idle title; Main mode honours every value, Daily only
	/// Trace and ImageTitle, and Fetched mode ignores it.
	/// </summary>
	public enum TitleDefault
	{
		PackTitle = 0,
		PackSpecTitle = 1,
		Trace = 2,
		ImageTitle = 3,
		LevelTitle = 4
	}

	/// <summary>
	/// When true, UpdateHintButton never shows the solution button, even after hints can no longer
	/// be used.
	/// </summary>
	[SerializeField]
	private bool m_SolutionDisabled = false;

	/// <summary>
	/// When true, the first non-empty pressed string hides the title image.
	/// </summary>
	[SerializeField]
	private bool m_HideTitleImageOnPressStr = false;

	[SerializeField]
	private TitleDefault m_TitleDefault = TitleDefault.PackTitle;

	/// <summary>
	/// Passed to GetSpecialMainLevelTitle only when the title mode is PackSpecTitle in Main mode.
	/// </summary>
	[SerializeField]
	private string m_SpecTitleTag;

	/// <summary>
	/// Optional; InitCurrLevel calls UpdateDisplay after it has set the title and solved texts.
	/// </summary>
	[SerializeField]
	private ITitleUpdater m_TitleUpdater;

	/// <summary>
	/// Optional; OnPressedStrChanged calls AnimWithSize after every title change.
	/// </summary>
	[SerializeField]
	private ITitleAnim m_TitleAnim;

	[SerializeField]
	private GameObject m_TitleImage;

	[SerializeField]
	private Text m_TitleText;

	[SerializeField]
	private Text m_DailyTitleText;

	[SerializeField]
	private Text m_SolvedText;

	[SerializeField]
	private PromptBar m_StuckPrompt;

	[SerializeField]
	private PromptBar m_TutorialPrompt;
	[SerializeField]
	private Text m_TutorialBarText;

	[SerializeField]
	private GameObject m_ReloadButton;

	[SerializeField]
	private GameObject m_HintButton;

	[SerializeField]
	private GameObject m_HintOverButton;

	[SerializeField]
	private GameObject m_MoreHintButton;

	[SerializeField]
	private GameObject m_SolutionButton;

	/// <summary>
	/// Index 0 is the available look set by SetSolutionButtonDefault and index 1 the used look set
	/// by UseSolution, so the array needs at least two entries.
	/// </summary>
	[SerializeField]
	private Sprite[] m_SolutionSprites;

	[SerializeField]
	private Text m_HintCountText;

	/// <summary>
	/// When true, the more-hint buttons open ShopDialog directly instead of checking the two share
	/// flags first.
	/// </summary>
	[SerializeField]
	private bool m_MoreHintBtnOpenShop = false;

	/// <summary>
	/// Set by OnWordRight or OnBtnCheatClick when the level is won, then read by the win view close
	/// handlers to choose the next screen.
	/// </summary>
	private Player.LevelWinInfo winInfo;

	/// <summary>
	/// The pressed string from the previous OnPressedStrChanged call, used to detect the moves from
	/// empty to non-empty and back.
	/// </summary>
	private string lastPressedString;
	/// <summary>
	/// Non-null while a TitleFadeOut coroutine is pending; StopTitleFadeAnim stops it and clears
	/// it.
	/// </summary>
	private Coroutine titleFadeCoroutine;

	/// <summary>
	/// When true, OnWinViewBeginClose goes through CloseWinView even in the cases that would
	/// otherwise start FinishWinViewClose directly.
	/// </summary>
	[SerializeField]
	private bool m_CloseWinviewOnExit = true;

	/// <summary>
	/// When true, releasing the press restores the default title at once; when false, the title
	/// fades out after a delay before the default returns.
	/// </summary>
	[SerializeField]
	private bool m_ReleasedShowDfltTitle = true;

	/// <summary>
	/// Filled in OnInit; membership opens the tutorial prompt in StartForTutorial and makes the
	/// hint button non-interactable in UpdateHintButton.
	/// </summary>
	private List<int> tutorialLevels = new List<int>();

	private LevelInfo currLevelInfo;

	/// <summary>
	/// Hint cost of revealing the solution, read again from appparams before each purchase and
	/// shared by the confirm dialog and shop callbacks.
	/// </summary>
	private int solCostHint = 1;

	private Player player
	{
		get
		{
			return GameApp.player;
		}
	}

	private LevelMgr levelMgr
	{
		get
		{
			return GameApp.levelMgr;
		}
	}

	public override void OnInit()
	{
		base.OnInit();
		// The parameter is a comma-separated list, so "1,,5" splits into "1" and "5" because
		// RemoveEmptyEntries drops the empty piece.
		string tutorialLvln = AY_Data.GetString("gameparams", "tutorial_levels", ParamsUtils.GetDefault<string>("tutorial_levels"));
		string[] tutorialLvlns = tutorialLvln.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
		foreach (string tutorialLevel in tutorialLvlns)
		{
			int level;
			// A non-numeric entry fails TryParse and adds 0 to the list.
			int.TryParse(tutorialLevel, out level);
			tutorialLevels.Add(level);
		}
	}

	public override void OnLoad(object args)
	{
		base.OnLoad(args);
		InitCurrLevel();
		FitAdBanner(false);
	}

	public override void OnEnterEnd()
	{
		base.OnEnterEnd();

		// Input stays disabled until FinishInitCharBlocks finishes the enter animation and calls
		// SetEnable.
		SetDisable();
		StartCoroutine(FinishInitCharBlocks());
	}

	public override void OnExitBegin()
	{
		base.OnExitBegin();
		PrepareExit();
	}

	/// <summary>
	/// Shared by screen exit and the cheat path: closes both prompts at once, clears the title and
	/// starts the character exit animation with no callback.
	/// </summary>
	void PrepareExit()
	{
		if (m_StuckPrompt != null)
		{
			m_StuckPrompt.CloseNow();
		}
		if (m_TutorialPrompt != null)
		{
			m_TutorialPrompt.CloseNow();
		}
		if (m_TitleText != null)
		{
			m_TitleText.text = string.Empty;
		}
		coreController.PlayCharExitAnim(null);
	}

	/// <summary>
	/// Main mode reports the selected main level and selected level, while Daily and Fetched report
	/// the map size with 0 in the last argument; any other mode reports nothing.
	/// </summary>
	void TrackLevelEnd()
	{
		if (GameApp.Mode == GameMode.Main)
		{
			AY_GTA.TrackeventLevelEnd(2,
							player.SelectedMainLevel,
							coreController.levelTracker.trySwipeCount, player.SelectedLevel);
		}
		else if (GameApp.Mode == GameMode.Daily)
		{
			AY_GTA.TrackeventLevelEnd(2,
							coreController.levelInfo.mapSize,
							coreController.levelTracker.trySwipeCount, 0);
		}
		else if (GameApp.Mode == GameMode.Fetched)
		{
			AY_GTA.TrackeventLevelEnd(2,
							coreController.levelInfo.mapSize,
							coreController.levelTracker.trySwipeCount, 0);
		}
	}

	/// <summary>
	/// The prompt opens only in Main mode, on a tutorial level, and once the FirstHTP flag is
	/// recorded true; coreRestart also starts a simulated swipe, which the reload path leaves off
	/// by passing false.
	/// </summary>
	private void StartForTutorial(bool coreRestart = false)
	{
		bool isNormalMode = GameApp.Mode == GameMode.Main;
		bool isTutorialLevel = tutorialLevels.IndexOf(player.SelectedLevel) > -1;
		bool isFirstHTPPlayed = AY_Data.GetBool("eventrecorder", "FirstHTP", false);
		if (isNormalMode &&
			isTutorialLevel &&
			isFirstHTPPlayed)
		{
			//Tutorial level is ready for HowToPlay
			if (m_TutorialBarText != null)
			{
				LevelInfo levelInfo = coreController.levelInfo;
				string wordString = string.Empty;
				// Joins the original words with a trailing space each, for example "CAT DOG ", and
				// the Substring below then drops the final space.
				for (int i = 0; i < levelInfo.wordsOrig.Length; ++i)
				{
					wordString += levelInfo.wordsOrig[i] + " ";
				}
				wordString = wordString.Substring(0, wordString.Length - 1);

				m_TutorialBarText.text = string.Format(
						AY_Localization.GetViewText("PlayGroundScreen", "TutorialBar"), wordString);
			}
			m_TutorialPrompt.Open();

			if (coreRestart)
			{
				//play an auto swipe simulation
				coreController.StartSimulatePlay();
			}
		}
	}

	/// <summary>
	/// Also used by FinishWinViewClose to bring in the next level without leaving the screen.
	/// </summary>
	IEnumerator FinishInitCharBlocks()
	{
		coreController.InitCharBlocks();

		// The newly created blocks get two frames before the enter animation starts.
		int frames = 2;
		while (frames-- > 0) yield return null;

		coreController.PlayCharEnterAnim(() =>
		{
			SetEnable();
			StartForTutorial(true);
			CheckConditionEvents();
		}, 0);
	}

	/// <summary>
	/// Resolves data and an id per mode: Main reads "levels" by SelectedLevel, Daily reads
	/// "levels_daily" by CurrentDailyLevel, and Fetched converts the player's fetched puzzle to
	/// JSON and uses its string id.
	/// </summary>
	void InitCurrLevel()
	{
		coreController.UninitLevel();

		// Each mode branch replaces this node; idStr stays null and idInt stays 1 if no branch
		// matches.
		SimpleJSON.JSONNode node = new SimpleJSON.JSONNode();
		string idStr = null;
		int idInt = 1;
		string solvedStr = string.Empty;
		if (GameApp.Mode == GameMode.Main)
		{
			node = levelMgr.GetLevelInfo("levels", player.SelectedLevel);
			idInt = player.SelectedLevel;
			idStr = idInt.ToString();

			float solvedPercent = levelMgr.SolvePercentGet(player.SelectedLevel);
			string text = AY_Localization.GetViewText("PlayGroundScreen", "PlayGround1");
			text = string.IsNullOrEmpty(text) ? "{0}" : text;
			// Formats the percentage with two decimals, so 12.5 gives "12.50" inside the localized
			// text, or the bare number when the text is missing; 0 or less shows nothing.
			solvedStr = (solvedPercent > 0) ? string.Format(text, solvedPercent.ToString("f2")) : string.Empty;
		}
		else if (GameApp.Mode == GameMode.Daily)
		{
			node = levelMgr.GetLevelInfo("levels_daily", levelMgr.CurrentDailyLevel);
			idInt = levelMgr.CurrentDailyLevel;
			idStr = idInt.ToString();
			solvedStr = string.Empty;
		}
		else if (GameApp.Mode == GameMode.Fetched)
		{
			// Fetched mode leaves idInt at 1 because its tracking id is built from
			// fetchedPuzzleID_Base10 instead.
			node = player.fetchedPuzzle.ToJson();
			solvedStr = string.Empty;

			idStr = player.fetchedPuzzleID;
		}

		m_TitleText.text = GetTitleDefault();
		// The title image, where there is one, is shown only for ImageTitle in Main mode; every other
		// case hides it.
		if (m_TitleImage != null && m_TitleDefault == TitleDefault.ImageTitle && GameApp.Mode == GameMode.Main)
		{
			m_TitleImage.SetActive(true);
		}
		else if (m_TitleImage != null)
		{
			m_TitleImage.SetActive(false);
		}
		if (m_SolvedText != null)
		{
			m_SolvedText.text = solvedStr;
		}

		if (m_TitleUpdater != null)
		{
			m_TitleUpdater.UpdateDisplay();
		}

		currLevelInfo = new LevelInfo();
		currLevelInfo.FromJson(node);

		// The record is keyed by mode and id string, so InitLevel receives any saved record for
		// this exact level.
		var record = player.LoadLevelRecord(GameApp.Mode, idStr, currLevelInfo);
		coreController.InitLevel(currLevelInfo, record);

		// Answer setup and the hint UI wait two frames after InitLevel.
		WaitForFramesDo(2, () =>
		{
			coreController.InitAnswer();
			UpdateHintText();
			UpdateHintButton();
			SetSolutionButtonDefault();
		});

		int levelID = 1;
		string levelWords = string.Empty;
		if (GameApp.Mode == GameMode.Main)
		{
			levelID = idInt;
		}
		else if (GameApp.Mode == GameMode.Daily)
		{
			// Daily ids are offset for tracking, so daily level 12 is reported as 990012.
			levelID = 990000 + idInt;
		}
		else if (GameApp.Mode == GameMode.Fetched)
		{
			// Fetched ids are reported negated, so a base-10 id of 345 becomes -345.
			levelID = player.fetchedPuzzleID_Base10 * -1;
		}
		if (currLevelInfo.words != null &&
			currLevelInfo.words.Length > 0)
		{
			// Words are joined with commas for the level-begin event, and the string stays empty
			// when there are none.
			levelWords = string.Join(",", currLevelInfo.words);
		}
		AY_GTA.TrackeventLevelBegin(levelID, currLevelInfo.namedMapSize.product, levelWords);
	}

	/// <summary>
	/// Runs on every level load through InitCurrLevel, undoing the used look that UseSolution sets.
	/// </summary>
	void SetSolutionButtonDefault()
	{
		m_SolutionButton.GetComponent<Image>().sprite = m_SolutionSprites[0];
		m_SolutionButton.GetComponent<AY_Button>().interactable = true;
	}

	/// <summary>
	/// Ignored once the level is complete. Without the shop flag, MoreHintDialog opens until both
	/// share flags in apprecorder are true, and ShopDialog after that.
	/// </summary>
	void OnMoreHintBtnClick()
	{
		if (coreController.levelInfo != null && coreController.IsAllWordRight())
		{
			return;
		}

		AY_AudioMgr.PlaySound(buttonClickAudio);
		if (m_MoreHintBtnOpenShop)
		{
			viewManager.PopupDialogByDef("ShopDialog");
		}
		else
		{
			if (!AY_Data.GetBool("apprecorder", "FBShare", false) ||
				!AY_Data.GetBool("apprecorder", "TwitterShare", false))
			{
				viewManager.PopupDialogByDef("MoreHintDialog");
			}
			else
			{
				viewManager.PopupDialogByDef("ShopDialog");
			}
		}
	}

	void OnBtnHintClick()
	{
		if (coreController.levelInfo != null && coreController.IsAllWordRight())
		{
			return;
		}

		AY_AudioMgr.PlaySound(buttonClickAudio);
		// UseHint returns true only when a hint was applied, so a failed attempt costs nothing.
		if (coreController.UseHint(true))
		{
			HintMgr.DecreaseHint(1);
		}

		UpdateHintText();
		UpdateHintButton();
	}

	/// <summary>
	/// Same routing as OnMoreHintBtnClick, except that ShopDialog gets "PlayGroundScreen" as its
	/// second argument.
	/// </summary>
	void OnBtnMoreHintClick()
	{
		if (coreController.levelInfo != null && coreController.IsAllWordRight())
		{
			return;
		}

		AY_AudioMgr.PlaySound(buttonClickAudio);
		if (m_MoreHintBtnOpenShop)
		{
			viewManager.PopupDialogByDef("ShopDialog", "PlayGroundScreen");
		}
		else
		{
			if (!AY_Data.GetBool("apprecorder", "FBShare", false) ||
				!AY_Data.GetBool("apprecorder", "TwitterShare", false))
			{
				viewManager.PopupDialogByDef("MoreHintDialog");
			}
			else
			{
				viewManager.PopupDialogByDef("ShopDialog", "PlayGroundScreen");
			}
		}
	}

	/// <summary>
	/// A level already solved with hints, or a cost of 0 or less, reveals the answer for free;
	/// otherwise SolutionDialog asks first and OnSlnConfirmDlgClose handles the answer.
	/// </summary>
	void OnBtnSolutionClick()
	{
		if (coreController.levelInfo != null && coreController.IsAllWordRight())
		{
			return;
		}

		AY_AudioMgr.PlaySound(buttonClickAudio);
		solCostHint = AY_Data.GetInt("appparams", "sol_cost_hint", ParamsUtils.GetDefault<int>("sol_cost_hint"));
		if (!coreController.IsHintSolved() && solCostHint > 0)
		{
			viewManager.PopupDialogByDef("SolutionDialog");
			// OnSlnConfirmDlgClose removes itself, so each confirmation dialog triggers it only
			// once.
			viewManager.GetDialog("SolutionDialog").onClose.AddListener(OnSlnConfirmDlgClose);
		}
		else
		{
			UseSolution(0);
		}
	}

	/// <summary>
	/// The prompt, rotation and title cleanup run even on a completed level; only the sound and the
	/// reset are skipped there.
	/// </summary>
	void OnBtnReloadClick()
	{
		// Close hint prompt
		if (m_StuckPrompt != null)
		{
			m_StuckPrompt.Close();
		}

		if (m_TutorialPrompt != null)
		{
			m_TutorialPrompt.CloseNow();
		}

		RotationAnim rotation = m_ReloadButton.GetComponent<RotationAnim>();
		if (rotation != null)
		{
			rotation.StopRotate(true);
		}

		// Restore default title.
		if (titleFadeCoroutine != null)
		{
			// A pending fade means the title is mid-transition, so it is snapped to full alpha and
			// the top animation is replayed.
			StopTitleFadeAnim();
			SetTitleAlpha(1f);
			StartTopAnimOnReload();
		}

		if (coreController.levelInfo != null && coreController.IsAllWordRight())
		{
			return;
		}

		AY_AudioMgr.PlaySound(buttonClickAudio);

		// After the reset the tutorial prompt reopens without a simulated swipe.
		coreController.Reset(() =>
		{
			StartForTutorial();
		});

		// The hint buttons are left alone while the controller is solving.
		if (!coreController.solving)
		{
			UpdateHintButton();
		}
	}

	/// <summary>
	/// Needs both title references. Main mode clears the text and shows the image; Daily hides the
	/// image and grows the text from zero scale over the character enter duration after 0.2 s;
	/// Fetched mode changes nothing.
	/// </summary>
	void StartTopAnimOnReload()
	{
		if (m_TitleImage != null && m_TitleText != null)
		{
			if (GameApp.Mode == GameMode.Main)
			{
				m_TitleText.text = string.Empty;
				m_TitleImage.SetActive(true);

				float duration = coreController.GetCharEnterDuration();
			}
			else if (GameApp.Mode == GameMode.Daily)
			{
				m_TitleImage.SetActive(false);

				m_TitleText.gameObject.SetActive(true);
				// Starting at zero scale lets the tween below grow the title to full size.
				m_TitleText.transform.localScale = Vector3.zero;
				m_TitleText.text = GetTitleDefault();

				float duration = coreController.GetCharEnterDuration();
				WaitForSecondsDo(0.2f, () =>
				{
					AY_Tween.ScaleTo(m_TitleText.gameObject,
									AY_Tween.Hash("time", duration, "x", 1, "y", 1));
				});
			}
		}
	}

	void OnBtnHelpClick()
	{
		if (coreController.levelInfo != null && coreController.IsAllWordRight())
		{
			return;
		}

		AY_AudioMgr.PlaySound(buttonClickAudio);
		viewManager.PopupDialogByDef("HelpDialog");
	}

	/// <summary>
	/// Acts only when player._onekey_test is set: it stops animations, runs the exit cleanup,
	/// records a win for the current mode without solving, and then runs FinishLevelUp.
	/// </summary>
	void OnBtnCheatClick()
	{
		if (!GameApp.player._onekey_test)
			return;

		coreController.StopAnimations();
		PrepareExit();

		if (m_TutorialPrompt != null)
		{
			m_TutorialPrompt.CloseNow();
		}

		UpdateHintButton();
		if (GameApp.Mode == GameMode.Main)
		{
			winInfo = player.HandleNormalLevelUp(
										coreController.levelTracker.trySwipeCount,
										3f);
		}
		else if (GameApp.Mode == GameMode.Daily)
		{
			winInfo = player.HandleDailyLevelWin(
										levelMgr.CurrentDailyLevel,
										coreController.levelInfo.mapSize,
										coreController.levelTracker.trySwipeCount);
		}
		else if (GameApp.Mode == GameMode.Fetched)
		{
			winInfo = player.HandleFetchedLevelWin(
										coreController.levelInfo.mapSize,
										coreController.levelTracker.trySwipeCount);
		}

		StartCoroutine(FinishLevelUp());
	}

	protected override void OnCharClickOverstepped()
	{
		// Runs the SwipeMention condition event with EventSwipeMention as its callback.
		player.ConditionEvent("SwipeMention", EventSwipeMention);
	}

	/// <summary>
	/// Has two states. When hints cannot be used, it hides the hint and more-hint buttons and shows
	/// the hint-over and solution buttons, but leaves everything unchanged on a completed level.
	/// When hints can be used, it shows the hint or more-hint button according to the count.
	/// </summary>
	void UpdateHintButton()
	{
		if (!coreController.CanUseHint())
		{
			if (coreController.IsAllWordRight())
			{
				//Not changed when all word right
				return;
			}
			m_HintButton.SetActive(false);
			if (m_HintOverButton)
			{
				m_HintOverButton.SetActive(true);
			}
			m_MoreHintButton.SetActive(false);
			if (m_SolutionButton && !m_SolutionDisabled)
			{
				m_SolutionButton.SetActive(true);
			}
		}
		else
		{
			if (m_SolutionButton)
			{
				m_SolutionButton.SetActive(false);
			}
			if (m_HintOverButton)
			{
				m_HintOverButton.SetActive(false);
			}

			if (HintMgr.hintCount <= 0)
			{
				m_MoreHintButton.SetActive(true);
				m_HintButton.SetActive(false);
			}
			else
			{
				m_HintButton.SetActive(true);
				m_MoreHintButton.SetActive(false);
			}

			// Daily mode returns before the interactable flag is set, so the hint button keeps
			// whatever state it had.
			if (GameApp.Mode == GameMode.Daily)
			{
				return;
			}

			if (tutorialLevels.IndexOf(player.SelectedLevel) > -1)
			{
				m_HintButton.GetComponent<AY_Button>().interactable = false;
			}
			else
			{
				m_HintButton.GetComponent<AY_Button>().interactable = true;
			}
		}
	}

	void UpdateHintText()
	{
		// An empty localized text falls back to "{0}", so the bare count is shown.
		string text = AY_Localization.GetViewText("PlayGroundScreen", "HintCount");
		text = string.IsNullOrEmpty(text) ? "{0}" : text;
		m_HintCountText.text = string.Format(text, HintMgr.hintCount.ToString());
	}

	protected override void OnHintCountChanged(int count)
	{
		UpdateHintText();
		UpdateHintButton();
	}

	/// <summary>
	/// For example, in Main mode with sub level 3, LevelTitle gives "LEVEL 3" and PackTitle gives
	/// "&lt;main title&gt; - 3". Trace parses the level JSON again to read its trace, ImageTitle
	/// gives an empty string, and an unmatched mode also returns empty.
	/// </summary>
	string GetTitleDefault()
	{
		string title = string.Empty;

		if (GameApp.Mode == GameMode.Main)
		{
			if (m_TitleDefault == TitleDefault.Trace)
			{
				LevelInfo levelInfo = new LevelInfo();
				levelInfo.FromJson(levelMgr.GetLevelInfo("levels", player.SelectedLevel));
				title = levelInfo.trace;
			}
			else if (m_TitleDefault == TitleDefault.PackSpecTitle)
			{
				title = levelMgr.GetSpecialMainLevelTitle(m_SpecTitleTag, player.SelectedMainLevel) + " - " + player.SelectedSubLevel;
			}
			else if (m_TitleDefault == TitleDefault.LevelTitle)
			{
				title = "LEVEL " + player.SelectedSubLevel;
			}
			else if (m_TitleDefault == TitleDefault.ImageTitle)
			{
				title = string.Empty;
			}
			else
			{
				title = levelMgr.GetMainLevelTitle(player.SelectedMainLevel) + " - " + player.SelectedSubLevel;
			}
		}
		else if (GameApp.Mode == GameMode.Daily)
		{
			if (m_TitleDefault == TitleDefault.Trace)
			{
				LevelInfo levelInfo = new LevelInfo();
				levelInfo.FromJson(levelMgr.GetLevelInfo("levels_daily", levelMgr.CurrentDailyLevel));
				title = levelInfo.trace;
			}
			else if (m_TitleDefault == TitleDefault.ImageTitle)
			{
				title = string.Empty;
			}
			else
			{
				title = AY_Localization.GetViewText("PlayGroundScreen", "DailyExercise");
			}
		}
		else if (GameApp.Mode == GameMode.Fetched)
		{
			title = AY_Localization.GetViewText("PlayGroundScreen", "FindPuzzle1");
		}

		return title;
	}

	protected override void OnPressedStrChanged()
	{
		// Drives the title from the pressed string: an empty string means the press was released.
		string text = coreController.pressedString;
		if (string.IsNullOrEmpty(text))
		{
			// Show level title
			if (m_ReleasedShowDfltTitle)
			{
				m_TitleText.text = GetTitleDefault();
			}
			else
			{
				// When the default title is not restored on release, a completed level clears the
				// title at full alpha; otherwise, if something was pressed just before,
				// TitleFadeOut swaps in the default after a delay.
				if (coreController.IsAllWordRight())
				{
					StopTitleFadeAnim();
					SetTitleAlpha(1f);
					m_TitleText.text = string.Empty;
				}
			    else if (!string.IsNullOrEmpty(lastPressedString))
			    {
			        StopTitleFadeAnim();
			        titleFadeCoroutine = StartCoroutine(TitleFadeOut(GetTitleDefault()));
			    }
			}
		}
		else
		{
			if (m_TitleImage != null && m_HideTitleImageOnPressStr)
			{
				m_TitleImage.SetActive(false);
			}

			// Strings longer than 14 keep their first 6 and last 7 characters, so
			// "ABCDEFGHIJKLMNOPQRST" shows as "ABCDEF...NOPQRST".
			if (text.Length > 14)
			{
				m_TitleText.text = text.Substring(0, 6) + "..." + text.Substring(text.Length - 7);
			}
			else
			{
				m_TitleText.text = text;
			}

			// On the move from empty to non-empty, any pending fade is cancelled and the title
			// forced to full alpha so the new text is visible.
			if (string.IsNullOrEmpty(lastPressedString))
			{
				// Modify alpha of title
				StopTitleFadeAnim();
				CanvasGroup g = m_TitleText.gameObject.GetComponent<CanvasGroup>();
				if (g == null)
				{
					g = m_TitleText.gameObject.AddComponent<CanvasGroup>();
				}
				g.alpha = 1f;
			}
		}

		// Stored after the comparisons above, so the next call sees this value as the previous
		// one.
		lastPressedString = text;

		if (m_TitleAnim != null)
		{
			m_TitleAnim.AnimWithSize();
		}
	}

	/// <summary>
	/// Waits 1.5 s, tweens the alpha to 0 over 0.6 s and waits 0.65 s so the tween ends; it then
	/// shows the image only in Main mode, sets the text and restores full alpha, about 2.15 s in
	/// all.
	/// </summary>
	IEnumerator TitleFadeOut(string titleStr)
	{
		yield return new WaitForSeconds(1.5f);
		AY_Tween.UGUIFadeTo(m_TitleText.gameObject, AY_Tween.Hash("alpha", 0, "time", 0.6f));
		yield return new WaitForSeconds(0.65f);

		if (GameApp.Mode == GameMode.Main)
		{
			if (m_TitleImage != null)
			{
				m_TitleImage.SetActive(true);
			}
		}
		else
		{
			if (m_TitleImage != null)
			{
				m_TitleImage.SetActive(false);
			}
		}
		m_TitleText.text = titleStr;
		SetTitleAlpha(1f);
	}

	/// <summary>
	/// Destroy only takes effect at the end of the frame, so the tween is disabled first to stop it
	/// changing alpha again. The pending fade coroutine is stopped as well.
	/// </summary>
	void StopTitleFadeAnim()
	{
		AY_Tween tween = m_TitleText.GetComponent<AY_Tween>();
		if (tween != null)
		{
			tween.enabled = false;
			Destroy(tween);
		}
		if (titleFadeCoroutine != null)
		{
			StopCoroutine(titleFadeCoroutine);
			titleFadeCoroutine = null;
		}
	}

	void SetTitleAlpha(float v)
	{
		// A CanvasGroup is added on first use, so later calls reuse it.
		CanvasGroup g = m_TitleText.GetComponent<CanvasGroup>();
		if (g == null)
		{
			g = m_TitleText.gameObject.AddComponent<CanvasGroup>();
		}
		g.alpha = v;
	}

	/// <summary>
	/// Saves under the same mode and id scheme as InitCurrLevel, except that Daily mode keys the
	/// record by player.SelectedDailyLevel.
	/// </summary>
	protected override void SaveRecordAction(LevelRecord info)
	{
		string idStr = null;
		if (GameApp.Mode == GameMode.Main)
		{
			idStr = player.SelectedLevel.ToString();
		}
		else if (GameApp.Mode == GameMode.Daily)
		{
			idStr = player.SelectedDailyLevel.ToString();
		}
		else if (GameApp.Mode == GameMode.Fetched)
		{
			idStr = player.fetchedPuzzleID;
		}

		player.SaveLevelRecord(GameApp.Mode, idStr, info);
	}

	protected override IEnumerator FinishWinViewClose(int detail)
	{	
		// Waits five frames before routing.
		int frames = 5;
		while (frames-- > 0) yield return null;

		// Daily detail 9 goes to the next daily level in place by copying CurrentDailyLevel into
		// SelectedDailyLevel; any other detail returns home. In Fetched mode, detail 1 opens
		// CreatePuzzleScreen.
		if (GameApp.Mode == GameMode.Daily)
		{
			TrackLevelEnd();
			// Finish winView, and quit daily exercise or replay
			if (GameApp.Mode == GameMode.Daily && detail == 9)
			{
				GameApp.player.SelectedDailyLevel = GameApp.levelMgr.CurrentDailyLevel;
				UpdateAdBannerByEnter();
				StartCoroutine(FinishInitCharBlocks());
			}
			else
			{
				viewManager.GotoScreen("HomeScreen", GetEffectParam("HomeScreen", viewName, 1, SCREEN_BACK));
			}
		}
		else if (GameApp.Mode == GameMode.Fetched)
		{
			TrackLevelEnd();
			if (detail == 1) //Edit
			{
				viewManager.GotoScreen("CreatePuzzleScreen",
						GetEffectParam("CreatePuzzleScreen", viewName, 1, SCREEN_FORWARD));
			}
			else
			{
				viewManager.GotoScreen("HomeScreen", GetEffectParam("HomeScreen", viewName, 1, SCREEN_BACK));
			}
		}
		else if (winInfo.IsAllLevelFinished || GameApp.player._win_all_panel_test)
		{
			// Finish all levels, go to FinishGameScreen
			viewManager.GotoScreen("FinishGameScreen",
					GetEffectParam("FinishGameScreen", viewName, 1, SCREEN_FORWARD), winInfo);
			GameApp.player._win_all_panel_test = false;
		}
		else if ((winInfo.IsNewLevel && winInfo.IsMainLevelFinished) || GameApp.player._win_main_panel_test)
		{
			// New main level, go to WinMainLevelScreen
			viewManager.GotoScreen("WinMainLevelScreen",
					GetEffectParam("WinMainLevelScreen", viewName, 1, SCREEN_FORWARD), winInfo);
			GameApp.player._win_main_panel_test = false;
		}
		else
		{
			// There is no extra screen to transit, just go on and play next level
			UpdateAdBannerByEnter();
			StartCoroutine(FinishInitCharBlocks());
		}
	}

	/// <summary>
	/// Picks the close effect and whether the next level loads now. Main mode's ordinary next level
	/// and Daily detail 9 call InitCurrLevel and close with level-entry tracking; the other cases
	/// turn tracking off.
	/// </summary>
	protected override void OnWinViewBeginClose(int detail)
	{
		base.OnWinViewBeginClose(detail);

		Hashtable effectParam;
		bool bTrackEnterLevel = true;
		if ((winInfo.IsNewLevel && winInfo.IsMainLevelFinished) || GameApp.player._win_main_panel_test)
		{
			//new main level
			if (winView.name == "FinishDailyDialog")
			{
				effectParam = GetEffectParam(viewName, "FinishDailyDialog", 1, SUB_VIEW_CLOSE);
			}
			else
			{
				effectParam = GetEffectParam(viewName, "WinSubLevelDialog", 1, SUB_VIEW_CLOSE);
			}
			bTrackEnterLevel = false;
		}
		else if (winInfo.IsAllLevelFinished || GameApp.player._win_all_panel_test)
		{
			//all levels finished
			if (winView.name == "FinishDailyDialog")
			{
				effectParam = GetEffectParam(viewName, "FinishDailyDialog", 1, SUB_VIEW_CLOSE);
			}
			else
			{
				effectParam = GetEffectParam(viewName, "WinSubLevelDialog", 1, SUB_VIEW_CLOSE);
			}
			bTrackEnterLevel = false;
		}
		else
		{
			if (GameApp.Mode == GameMode.Daily)
			{
				// Finished current level, replay or enter new level
				if (detail == 9)
				{
					// Loads the next daily level's data while the win view is closing.
					InitCurrLevel();
					UpdateAdBannerByExit();
					FitAdBanner(false);
					effectParam = GetEffectParam(viewName, "FinishDailyDialog", SUB_VIEW_CLOSE);
				}
				else
				{
					effectParam = GetEffectParam(viewName, "FinishDailyDialog", 1, SUB_VIEW_CLOSE);
					bTrackEnterLevel = false;
				}
			}
			else
			{
				InitCurrLevel();
				UpdateAdBannerByExit();
				FitAdBanner(false);
				effectParam = GetEffectParam(viewName, "WinSubLevelDialog", SUB_VIEW_CLOSE);
			}
		}

		// With tracking off and m_CloseWinviewOnExit false, FinishWinViewClose is started straight
		// away to do the routing.
		if (bTrackEnterLevel || m_CloseWinviewOnExit)
		{
			CloseWinView(bTrackEnterLevel, effectParam);
		}
		else
		{
			StartCoroutine(FinishWinViewClose(detail));
		}
	}

	/// <summary>
	/// Disables input for two frames, then opens the mode's win dialog with winInfo; the local
	/// viewName holds the dialog name and this.viewName names the screen.
	/// </summary>
	protected override IEnumerator FinishLevelUp()
	{
		SetDisable();

		int frames = 2;
		while (frames-- > 0) yield return null;

		SetEnable();

		string viewName = null;
		Hashtable effectParam = null;
		if (GameApp.Mode == GameMode.Main)
		{
			viewName = "WinSubLevelDialog";
			effectParam = GetEffectParam(viewName, this.viewName, SUB_VIEW_OPEN);
		}
		else if (GameApp.Mode == GameMode.Daily)
		{
			viewName = "FinishDailyDialog";
			effectParam = GetEffectParam(viewName, this.viewName, SUB_VIEW_OPEN);
		}
		else if (GameApp.Mode == GameMode.Fetched)
		{
			viewName = "FinishCreatePuzzleDialog";
			effectParam = GetEffectParam(viewName, this.viewName, SUB_VIEW_OPEN);
		}
		AddWinView(viewName, effectParam, winInfo);
		// Daily mode requests the interstitial under "dpend" and all other modes under "default".
		if (GameApp.Mode == GameMode.Daily)
		{
			ADHelper.ShowADInterstitial("dpend");
		}
		else
		{
			ADHelper.ShowADInterstitial("default");
		}
	}

	protected override void OnStuck()
	{
		// The reload button keeps rotating as a cue until OnBtnReloadClick or UseSolution stops
		// it.
		RotationAnim rotation = m_ReloadButton.GetComponent<RotationAnim>();
		if (rotation != null)
		{
			rotation.StartRotate();
		}

		// Runs the StackMention condition event with EventStuckMention as its callback.
		player.ConditionEvent("StackMention", EventStuckMention);
	}

	protected override void OnWordRight(int wordIdx)
	{
		base.OnWordRight(wordIdx);
		if (m_TutorialPrompt != null)
		{
			m_TutorialPrompt.CloseNow();
		}

		if (!coreController.solving)
		{
			UpdateHintButton();
		}

		// Records the win through the mode's Player handler only once every word is right, storing
		// winInfo for the win view handlers.
		if (coreController.IsAllWordRight())
		{
			if (GameApp.Mode == GameMode.Main)
			{
				winInfo = player.HandleNormalLevelUp(
									coreController.levelTracker.trySwipeCount,
									4f);
			}
			else if (GameApp.Mode == GameMode.Daily)
			{
				winInfo = player.HandleDailyLevelWin(
									levelMgr.CurrentDailyLevel,
									coreController.levelInfo.mapSize,
									coreController.levelTracker.trySwipeCount);
			}
			else if (GameApp.Mode == GameMode.Fetched)
			{
				winInfo = player.HandleFetchedLevelWin(
									coreController.levelInfo.mapSize,
									coreController.levelTracker.trySwipeCount);
			}
		}
	}

	protected override void OnScreenBack()
	{
		TrackLevelEnd();

		// Main mode returns to SubLevelScreen and Daily to HomeScreen; Fetched mode uses
		// GotoScreenBack to reach HomeScreen.
		if (GameApp.Mode == GameMode.Main)
		{
			// Go back to level list.
			viewManager.GotoScreen("SubLevelScreen", GetEffectParam("SubLevelScreen", viewName, SCREEN_BACK));
		}
		else if (GameApp.Mode == GameMode.Daily)
		{
			viewManager.GotoScreen("HomeScreen", GetEffectParam("HomeScreen", viewName, SCREEN_BACK));
		}
		else if (GameApp.Mode == GameMode.Fetched)
		{
			viewManager.GotoScreenBack("HomeScreen", GetEffectParam("HomeScreen", viewName, SCREEN_BACK));
		}
	}

    /// <summary>
    /// One-shot listener: detail 1 pays solCostHint and reveals the answer, and SetEnable always
    /// undoes the SetDisable done before the shop opened.
    /// </summary>
    void OnShopDialogClose(int detail)
    {
        // close shopdialog
        viewManager.GetDialog("ShopDialog").onClose.RemoveListener(OnShopDialogClose);

        // use hints to reveal solution
        if (detail == 1)
        {
			UseSolution(solCostHint);
        }

        SetEnable();
    }

    /// <summary>
    /// One-shot listener; detail 1 means the purchase was confirmed.
    /// </summary>
    void OnSlnConfirmDlgClose(int detail)
    {
        viewManager.GetDialog("SolutionDialog").onClose.RemoveListener(OnSlnConfirmDlgClose);

        // confirmed buying a solution
        if (detail == 1)
        {
            solCostHint = AY_Data.GetInt("appparams", "sol_cost_hint", ParamsUtils.GetDefault<int>("sol_cost_hint"));
			// For example, with a cost of 3 and 2 hints the shop opens, while with 3 hints
			// UseSolution(3) runs at once.
			if (HintMgr.hintCount < solCostHint)
            {
                // don't have enough hints, go to the shop
                // disable first, then restore in DlgClosed event.
                SetDisable();
                viewManager.PopupDialogByDef("ShopDialog", "OutOfHints");
                viewManager.GetDialog("ShopDialog").onClose.AddListener(OnShopDialogClose);
            }
            else
            {
                // use hints to reveal solution
				UseSolution(solCostHint);
            }
        }
    }

	/// <summary>
	/// Detail 1 opens the shop with input disabled, and the return skips SetEnable so input stays
	/// off until OnShopDialogClose; any other detail re-enables input.
	/// </summary>
	void OnOutOfHintsDialogClose(int detail)
	{
		viewManager.GetDialog("OutOfHintsDialog").onClose.RemoveListener(OnOutOfHintsDialogClose);
		
		if (detail == 1)
		{
			SetDisable();
			viewManager.PopupDialogByDef("ShopDialog");

			viewManager.GetDialog("ShopDialog").onClose.AddListener(OnShopDialogClose);
			return;
		}

		SetEnable();
	}

	/// <summary>
	/// Same flow as OnBtnSolutionClick, except that the click sound is played by the name
	/// "OnButtonClick".
	/// </summary>
	void OnSolutionBtnClick()
	{
		if (coreController.levelInfo != null && coreController.IsAllWordRight())
		{
			return;
		}

		AY_AudioMgr.PlaySound("OnButtonClick");
		solCostHint = AY_Data.GetInt("appparams", "sol_cost_hint", ParamsUtils.GetDefault<int>("sol_cost_hint"));
        if (!coreController.IsHintSolved() && solCostHint > 0)
        {
            // popup a cost hint dialog to confirm whether just get solution or not
            viewManager.PopupDialogByDef("SolutionDialog");

            //wait in SolutionDialog ret
            viewManager.GetDialog("SolutionDialog").onClose.AddListener(OnSlnConfirmDlgClose);
        }
        else
        {
            // reveal solution
			UseSolution(0);
        }
	}

	/// <summary>
	/// Use solution to solve level
	/// </summary>
	public void UseSolution(int solCostHint)
	{
		// stop prompts and animation
		if (m_TutorialPrompt != null)
        {
            // Closes the prompts, stops the stuck rotation, pays if needed, solves the level and
            // shows the solution button as used.
            m_TutorialPrompt.CloseNow();
        }

        if (m_StuckPrompt != null)
        {
            m_StuckPrompt.CloseNow();
        }

		RotationAnim rotation = m_ReloadButton.GetComponent<RotationAnim>();
		if (rotation != null)
        {
            rotation.StopRotate(true);
        }

		// Hints are deducted only for a positive cost on a level not already hint-solved, so
		// revealing it again is free; a cost of 2 with 5 hints leaves 3.
		if (solCostHint > 0 && !coreController.levelRecord.isHintSolved)
        {
            HintMgr.DecreaseHint(solCostHint);
		}

        coreController.SolveLevel();

        UpdateHintText();

		// Set solution button to used
		m_SolutionButton.GetComponent<Image>().sprite = m_SolutionSprites[1];
		// Stays non-interactable until SetSolutionButtonDefault runs on the next level load.
		m_SolutionButton.GetComponent<AY_Button>().interactable = false;
	}

	/// <summary>
	/// Main mode registers three condition events, Daily mode only FirstHTP, and Fetched mode none.
	/// </summary>
	void CheckConditionEvents()
	{
		if (GameApp.Mode == GameMode.Main)
		{
			player.ConditionEvent("FirstHTP", EventFirstHTP);
			player.ConditionEvent("SizeMention", EventSizeMention);
			player.ConditionEvent("NotificationRequestPop", EventNotificationRequestPop);
		}
		else if (GameApp.Mode == GameMode.Daily)
		{
			player.ConditionEvent("FirstHTP", EventFirstHTP);
		}
	}

	bool EventNotificationRequestPop()
	{
		// Returns true only when IsLocalRegistered reports 0 or less.
		if (AY_Notification.IsLocalRegistered() > 0)
		{			
			return false;
		}
		else
		{
			return true;
		}
	}

	// Called by condition event.
	public bool EventFirstHTP()
	{
		// Opens HowToPlayDialog and, on a Main-mode tutorial level, adds a one-shot close handler
		// that starts the tutorial with a simulated swipe; it returns true.
		AY_GTA.TrackeventTutorialView("howtoplay", "autohowtoplay");
		viewManager.PopupDialogByDef("HowToPlayDialog");

		//If tutorial level, register closing HowToPlayDialog event
		if (GameApp.Mode == GameMode.Main &&
			tutorialLevels.IndexOf(player.SelectedLevel) > -1)
		{
			AY_DialogView htpView = viewManager.GetDialog("HowToPlayDialog");
			// Declared as null first so the lambda can refer to itself when it removes itself as a
			// listener.
			UnityAction<int> OnHTPDlgClose = null;
			OnHTPDlgClose = (int detail) =>
			{
				htpView.onClose.RemoveListener(OnHTPDlgClose);
				StartForTutorial(true);
			};
			htpView.onClose.AddListener(OnHTPDlgClose);
		}

		return true;
	}

	// Called by condition event.
	bool EventSwipeMention()
	{
		// Always shows the swipe dialog and returns true.
		AY_GTA.TrackeventTutorialView("howtoswipe", "autoswipe");
		viewManager.PopupDialogByDef("SwipeDialog");
		return true;
	}

	// Called by condition event.
	bool EventSizeMention()
	{
		// Runs only once TopLevel is above 1, and returns true only when it shows the dialog.
		if (player.TopLevel > 1)
		{
			string param = AY_Data.GetString("gameparams", "level_size_prompt", ParamsUtils.GetDefault<string>("level_size_prompt"));
			// The parameter has the form "x-y"; with fewer than two parts the defaults 2 and 3
			// stay.
			string[] sizes = param.Split(new char[] { '-' }, System.StringSplitOptions.RemoveEmptyEntries);
			int x = 2;
			int y = 3;
			if (sizes.Length >= 2)
			{
				// A part that fails to parse becomes 0.
				int.TryParse(sizes[0], out x);
				int.TryParse(sizes[1], out y);
			}

			// Pack indexes are treated as one-based, hence the -1. The dialog shows when the
			// previous level's pack width equals x and the current one equals y, for example
			// widths 4 and 5 with "4-5".
			int packIdx = levelMgr.ConvertToPack(player.SelectedLevel);
			int currSize = (int)levelMgr.packs[packIdx - 1].size.x;
			packIdx = levelMgr.ConvertToPack(player.SelectedLevel - 1);
			int prevSize = (int)levelMgr.packs[packIdx - 1].size.x;
			if (prevSize == x && currSize == y)
			{
				viewManager.PopupDialogByDef("SizeMentionDialog");
				return true;
			}
		}
		return false;
	}

	// Called by condition event.
	bool EventStuckMention()
	{
		AY_GTA.TrackeventTutorialView("tipstoreset", "getstuck");
		// Without a stuck prompt bar, the localized text is shown through ShowMessage instead.
		if (m_StuckPrompt != null)
		{
			m_StuckPrompt.Open();
		}
		else
		{
			AY_ViewManager.ShowMessage("Stuck", AY_Localization.GetViewText("PlayGroundScreen", "StuckBar"));
		}

		return true;
	}
}
