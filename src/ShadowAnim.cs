/*
 * Widens a shadow image in and out. Start makes it transparent, records its size and narrows it to
 * width 600. "enter" fades it in and, 0.2 s later, grows the width from 600 back to the recorded
 * width; "exit" shrinks it back to 600 and starts fading it out 0.1 s later. Width tweens report
 * through OnWidthUpdate, which keeps the recorded height.
 */
using UnityEngine;
using System.Collections;
using AYUI.UIFrame;
using UnityEngine.UI;
using RalbeVex.Public;

public class ShadowAnim : MonoBehaviour,IAY_AnimClip {
	private Vector2 origSize = Vector2.one;	//原始图片大小

	void Start () {
		GetComponent<UnityEngine.UI.Image>().color = new Color(1f,1f,1f,0f);
		// The size is recorded before narrowing, or both tweens would treat 600 as the full width.
		origSize = (transform as RectTransform).sizeDelta;	//取出原始大小
		(transform as RectTransform).sizeDelta = new Vector2(600f, origSize.y);	//宽度设为600
	}
	
	void OnWidthUpdate(float v)
	{
		(transform as RectTransform).sizeDelta = new Vector2(v, origSize.y);
	}
	
	IEnumerator EnterTween()
	{
		AY_Tween.ColorTo(gameObject, AY_Tween.Hash("time", 0.3f, "a", 1));
		yield return new WaitForSeconds(0.2f);
		AY_Tween.ValueTo(gameObject, AY_Tween.Hash("time", 1, "from", 600, "to", origSize.x,
						                           			"easetype", AY_Tween.EaseType.easeOutSine,
						                           			"onupdate", "OnWidthUpdate"));
	}
	
	IEnumerator ExitTween()
	{
		AY_Tween.ValueTo(gameObject, AY_Tween.Hash("time", 0.3f, "from", origSize.x, "to", 600,
				                           			"easetype", AY_Tween.EaseType.easeOutSine,
				                           			"onupdate", "OnWidthUpdate"));
		yield return new WaitForSeconds(0.1f);
		AY_Tween.ColorTo(gameObject, AY_Tween.Hash("time", 0.2f, "a", 0));
	}
	
	public void Play(string animName)
	{
		switch (animName) {
		case "enter":
			StartCoroutine(EnterTween());
			break;
			
		case "exit":
			StartCoroutine(ExitTween());
			break;
		}
	}
}
