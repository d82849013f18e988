/*
 * Ring progress animation on a win screen. Start reads the selected main and sub level, sets the
 * front ring's fill to the share before the won level, and hides the rings when a
 * WinSubLevelDialog parent reports the level is not new. Playing "increase" tweens one level's
 * share on top of that starting fill when either parent win view reports a new level, or else
 * hides both rings and this object's Image.
 */
using UnityEngine;
using AYUI.UIFrame;
using UnityEngine.UI;
using RalbeVex.Public;
public class ScoreIncAnim : MonoBehaviour,IAY_AnimClip {
	[SerializeField]
	private GameObject m_RingFront;	//前面的环
	[SerializeField]
	private GameObject m_RingBack;	//背景环
	[SerializeField]
	private GameObject m_Particle;	//粒子
	[SerializeField]
	private GameObject m_PackIcon;	//箱子图片
	
	private float m_FillAmountFrom;	//环初始现实程度
	private bool m_HasReward;	//是否有奖励（粒子）
	private Vector2 m_ParticalPos = Vector2.zero;	//粒子位置
	
	private WinSubLevelDialog _winDlg;
	/// <summary>
	/// Looked up in the parents and reused; when there is no such parent it stays null and the
	/// search repeats on each access.
	/// </summary>
	private WinSubLevelDialog winDlg
	{
		get
		{
			if(_winDlg == null)
			{
				_winDlg = GetComponentInParent<WinSubLevelDialog>();
			}
			return _winDlg;
		}
	}
	
	private WinMainLevelScreen _winScreen;
	private WinMainLevelScreen winScreen
	{
		get
		{
			if(_winScreen == null)
			{
				_winScreen = GetComponentInParent<WinMainLevelScreen>();
			}
			return _winScreen;
		}
	}
	private int levelCount;
	
	void Start()
	{
		int lv = GameApp.player.SelectedSubLevel;//子关卡
		int mainLev = GameApp.player.SelectedMainLevel;//主关卡
		// mainLev is 1-based, so the pack index is mainLev-1.
		levelCount = GameApp.levelMgr.packs[mainLev-1].levelCount;//主关卡当前size
		// With 10 levels and lv 5 this is 3 % 10 * 0.1 = 0.3, and "increase" then fills to 0.4. Adding
		// levelCount keeps the remainder positive, so lv 1 gives 0.9 and the ring fills to 1.
		m_FillAmountFrom = (lv-2+levelCount)%levelCount*(1f/levelCount);//初始环显示,最少比胜利子关卡小1
		m_RingFront.transform.GetComponent<Image>().fillAmount = m_FillAmountFrom;
		// Only the dialog parent is checked here; under a WinMainLevelScreen the rings stay
		// visible until Play.
		if(winDlg!=null && !winDlg.winInfo.IsNewLevel)
		{
			m_RingFront.SetActive(false);
			m_RingBack.SetActive(false);
		}
	}

	void OnScoreIncUpdate(float value)	//动态变化环的外观，具体就是一个增减量
	{
		// value runs from 0 to 1/levelCount, so the fill grows by exactly one level's share.
		float fillAmount = m_FillAmountFrom + value;
		m_RingFront.transform.GetComponent<Image>().fillAmount = fillAmount;
	}
	
	public void Play(string animName)
	{
		switch (animName) {
		case "increase":	//加分数动画
		{
			if(winDlg!=null && winDlg.winInfo.IsNewLevel)
			{
				m_RingFront.SetActive(true);
				m_RingBack.SetActive(true);
				//增加环的数量
				AY_Tween.ValueTo(gameObject, AY_Tween.Hash("time", 0.6, "from", 0f, "to", 1f/levelCount,
								                           			"easetype", AY_Tween.EaseType.easeInCubic,
								                           			"onupdate", "OnScoreIncUpdate"));
			}
			else if(winScreen!=null && winScreen.winInfo.IsNewLevel)
			{
				m_RingFront.SetActive(true);
				m_RingBack.SetActive(true);
				AY_Tween.ValueTo(gameObject, AY_Tween.Hash("time", 0.6f, "from", 0f, "to", 1f/levelCount,
								                           			"easetype", AY_Tween.EaseType.easeInCubic,
								                           			"onupdate", "OnScoreIncUpdate"));
			}
			else
			{
				m_RingFront.SetActive(false);
				m_RingBack.SetActive(false);
				gameObject.GetComponent<Image>().enabled = false;
			}
			
			break;
		}
		}
	}
}
