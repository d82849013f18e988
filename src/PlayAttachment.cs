/*
 * Moves the answer background RectTransform to one set of offsets when its view finishes entering
 * and to another when the view begins to exit.
 */
using UnityEngine;
using AYUI.UIFrame;
using RalbeVex.Public;

public class PlayAttachment : MonoBehaviour,IAY_ViewAttachment {
	[SerializeField]
	private RectTransform m_AnswerBg;	//显示图片的地方
	
	void Start () {
	}
	
	void OnViewEnterEnd()	//关卡界面
	{
		m_AnswerBg.offsetMin = new Vector2(-100f, -400f);	//调整图片位置
		m_AnswerBg.offsetMax = new Vector2(100f, -150f);
	}
	
	void OnViewExitBegin()
	{
		m_AnswerBg.offsetMin = new Vector2(0f, -10f);
		m_AnswerBg.offsetMax = new Vector2(0f, -150f);
	}
}
