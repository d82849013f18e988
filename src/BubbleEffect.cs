/*
 * Fades in and moves the child objects of this object as a background bubble effect. Init collects
 * every child into a list and gives each one a CanvasGroup at alpha 0, so Init must run before
 * StartEffect. StartEffect picks bubbles in random order, starts each one's endless drift and
 * fade-in, and removes it from the list, so a second start without a new Init finds an empty list.
 * StopEffect only fades all children back to alpha 0.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using RalbeVex.Public;
using System.Collections.Generic;

/// <summary>
/// 背景泡泡
/// </summary>
public class BubbleEffect : ISimpleEffect {
	private int count;
	private List<GameObject> bubbles;
	
	public override void Init()
	{
		bubbles = new List<GameObject>();
		count = transform.childCount;
		for(int i = 0; i < count; i++)
		{
			GameObject gobj = transform.GetChild(i).gameObject;	//找出每一个孩子泡泡
			bubbles.Add(gobj);
			CanvasGroup canvasGroup = gobj.AddComponent<CanvasGroup>();
			// Alpha starts at 0 so each bubble stays hidden until Effect fades it in.
			canvasGroup.alpha = 0f;
		}
	}
	
	void DoEffect(float dur = 0.3f, float perTime = 0.2f)
	{
		if(gameObject.activeSelf)
			StartCoroutine(Effect(dur, perTime));
	}
	
	IEnumerator Effect(float dur, float perTime)
	{
		// With the default 0.3 s and 6 children, one bubble starts every 0.05 s. With no children
		// the list is empty and the loop never runs.
		float interval = dur / count;
		while(bubbles.Count > 0)
		{
			GameObject gobj = bubbles[Random.Range(0, bubbles.Count)];	//随机出泡泡
			LoopRandomMove(gobj);	//推动泡泡动起来
			AY_Tween.UGUIFadeTo(gobj, AY_Tween.Hash("alpha", 1, "time", perTime));	//泡泡逐渐显现
			bubbles.Remove(gobj);
			yield return new WaitForSeconds(interval);	//等待间隔
		}
	}	

	void LoopRandomMove(GameObject gobj)	//核心函数：通过泡泡的当前位置计算出要移动的位置，实现堆积运动
	{
		// The completion callback calls this method again with the same bubble, so each bubble
		// keeps moving up to 270 units per axis from where it last stopped, once every 2 seconds.
		AY_Tween.MoveTo(gobj, AY_Tween.Hash("x", gobj.transform.localPosition.x + Random.Range(-270f, 270f), "y", gobj.transform.localPosition.y + Random.Range(-270f, 270f),
		                                    "isLocal", true, "time", 2f, "easetype", AY_Tween.EaseType.linear, 
		                                    "oncompletetarget", gameObject, "oncomplete", "LoopRandomMove", "oncompleteparams", gobj));
	}

	public override void StartEffect()
	{
		DoEffect();
	}
	
	public override void StopEffect()
	{
		count = transform.childCount;
		for(int i = 0; i < count; i++)
		{
			GameObject gobj = transform.GetChild(i).gameObject;
			AY_Tween.UGUIFadeTo(gobj, AY_Tween.Hash("alpha", 0, "time", 0.1f));
		}
	}
}
