/*
 * Opens a panel vertically. Start records its size and sets the height to 1. "enter" tweens the
 * height from 1 to the recorded height over 0.6 s, and "exit" tweens it back to 1 over 0.3 s;
 * OnHeightUpdate keeps the recorded width.
 */
using UnityEngine;
using AYUI.UIFrame;
using RalbeVex.Public;

public class SizeAnim : MonoBehaviour,IAY_AnimClip {
	private Vector2 origSize = Vector2.one;//初始size

	void Start () {
		origSize = (transform as RectTransform).sizeDelta;
		(transform as RectTransform).sizeDelta = new Vector2(origSize.x, 1f);	//高度设为1
	}
	
	void OnHeightUpdate(float v)
	{
		(transform as RectTransform).sizeDelta = new Vector2(origSize.x, v);
	}
	
	public void Play(string animName)
	{
		switch (animName) {
		case "enter":
			AY_Tween.ValueTo(gameObject, AY_Tween.Hash("time", 0.6f, "from", 1, "to", origSize.y, "onupdate", "OnHeightUpdate"));
			break;
			
		case "exit":
			AY_Tween.ValueTo(gameObject, AY_Tween.Hash("time", 0.3f, "from", origSize.y, "to", 1, "onupdate", "OnHeightUpdate"));
			break;
		}
	}
}
