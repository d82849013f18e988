/*
 * Screen transition that covers the canvas with colored vertical columns cut from a sliced sprite
 * and tweens them in or out. "enter", "exitToPlay" and "enterFromPlay" each build a fresh row of
 * columns sized to the parent canvas width, while "exit" only moves the existing ones away.
 * Columns are kept in upImag and downImag, and only "enter" puts any into downImag. The canvas
 * size is looked up once and then cached.
 */
using UnityEngine;
using System.Collections.Generic;
using AYUI.UIFrame;
using UnityEngine.UI;
using RalbeVex.Public;

public class PaintAnim : MonoBehaviour,IAY_AnimClip {

	[SerializeField]	//绘制的图谱sprite
	private Sprite m_Sprite;
	[SerializeField]	//底层背景颜色
	private Color m_BgColor;
	[SerializeField]	//绘制宽度
	private float m_ColumnWidth = 120f;

	private Vector3 origPos = Vector3.zero;
	private Vector2 _canvasSize = Vector2.zero;
	/// <summary>
	/// The canvas rect is read on first access only, so later canvas resizes do not change the
	/// column count.
	/// </summary>
	private bool canvasSizeCached = false;

	private Vector2 canvasSize
	{
		get
		{
			if(!canvasSizeCached)
			{
				Canvas canvas = this.GetComponentInParent<Canvas>();
				Rect rect = (canvas.transform as RectTransform ).rect;
				_canvasSize = new Vector2(rect.width, rect.height);
				canvasSizeCached = true;
			}
			
			return _canvasSize;
		}
	}
	
	private List<GameObject> upImag = new List<GameObject> ();
	private List<GameObject> downImag = new List<GameObject> ();
	private UnityEngine.UI.Image AddImage(Transform parent, Sprite sprite, string name)
	{
		GameObject gobj = new GameObject (name);
		gobj.transform.SetParent (parent);
		gobj.transform.localScale = Vector3.one;
		UnityEngine.UI.Image img = gobj.AddComponent<UnityEngine.UI.Image> ();
		img.sprite = sprite;
		img.type = Image.Type.Sliced;
		// Every column is m_ColumnWidth wide and 3500 tall; the Sliced type stretches the sprite's
		// center while keeping its borders.
		img.rectTransform.sizeDelta = new Vector2 (m_ColumnWidth, 3500);
		return img;
	}
	
	/// <summary>
	/// "exit" moves only the columns made by the last "enter". Before any "enter", both lists are
	/// empty and nothing moves. Each new set of columns destroys the previous one.
	/// </summary>
	public void Play(string animName)
	{
		switch (animName) {	//进场动画
		case "enter":
		{
			foreach (GameObject g in upImag) Destroy(g);
			foreach (GameObject g in downImag) Destroy(g);
			upImag.Clear();
			downImag.Clear();
			// For a canvas 1080 wide and columns 120 wide: 1080/120*10 = 90, floored 90, /10 =
			// 9.0, ceiled 9, times 2 gives 18. For 1100 wide: 91.6 floors to 91, 9.1 ceils to 10,
			// giving 20.
			int imgCount = Mathf.CeilToInt(Mathf.FloorToInt(canvasSize.x / m_ColumnWidth * 10) / 10f) * 2;//取出大于size的偶数
			// Centers the row: with 18 columns of 120 the first center is at -120*17/2 = -1020 and
			// the last at +1020.
			Vector2 pos = new Vector2 (-m_ColumnWidth * (imgCount - 1) / 2, 0);	//通过pos设置位置
			for(int i = 0; i < imgCount; i++)
			{
				UnityEngine.UI.Image currImg = AddImage(transform, m_Sprite, "Img_" + i);
				currImg.color = m_BgColor;
				// Even columns start 1800 above and odd ones 1800 below, so neighbors slide in
				// from opposite sides.
				if(i % 2 == 0)
				{
					pos.y = 1800;
					upImag.Add(currImg.rectTransform.gameObject);
				}
				else 
				{
					pos.y = -1800;
					downImag.Add(currImg.rectTransform.gameObject);
				}
				
				(currImg.transform as RectTransform).anchoredPosition = new Vector2 (pos.x, pos.y);
				pos.x += m_ColumnWidth;
			}
			
			// The whole container is tilted, so the columns come in on a slant.
			transform.localRotation = Quaternion.Euler (0, 0, -30);	//进界面为-30°
			for(int i = 0; i < upImag.Count; i++){
				// Both sets meet at y 0 in 0.3 s and together cover the screen.
				AY_Tween.MoveTo(upImag[i], AY_Tween.Hash("time", 0.3f, "y", 0, "islocal", true, "easetype", AY_Tween.EaseType.easeInSine));
			}
			
			for(int i = 0; i < downImag.Count; i++){
				AY_Tween.MoveTo(downImag[i], AY_Tween.Hash("time", 0.3f, "y", 0, "islocal", true, "easetype", AY_Tween.EaseType.easeInSine));
			}
			
			break;
		}
		case "exit":	//退场动画

			for(int i = 0; i < upImag.Count; i++){
				// Columns leave in the direction they came from, up columns to 3500 and down
				// columns to -3500.
				AY_Tween.MoveTo(upImag[i], AY_Tween.Hash("time", 0.5f, "y", 3500, "islocal", true, "easetype", AY_Tween.EaseType.easeInCirc));
            }
			for(int i = 0; i < downImag.Count; i++){
				AY_Tween.MoveTo(downImag[i], AY_Tween.Hash("time", 0.5f, "y", -3500, "islocal", true, "easetype", AY_Tween.EaseType.easeInCirc));
            }
			break;
			
		case "exitToPlay":	//退场动画
		{

			foreach (GameObject g in upImag) Destroy(g);
			foreach (GameObject g in downImag) Destroy(g);
			upImag.Clear();
			downImag.Clear();
			// Rotation is not reset here, so a -30 degree tilt left by an earlier "enter" stays.
			int imgCount = Mathf.CeilToInt(Mathf.FloorToInt(canvasSize.x / m_ColumnWidth * 10) / 10f) * 2;
			Vector2 pos = new Vector2 (-m_ColumnWidth * (imgCount - 1) / 2, 0);
			for(int i = 0; i < imgCount; i++)
			{
				UnityEngine.UI.Image currImg = AddImage(transform, m_Sprite, "Img_" + i);
				currImg.color = m_BgColor;
				
				// With the bottom pivot set below, 830 is each column's bottom edge, and the tween
				// drops that edge to -980.
				pos.y = 830;
				upImag.Add(currImg.rectTransform.gameObject);
				(currImg.transform as RectTransform).pivot= new Vector2(0.5f, 0);
				(currImg.transform as RectTransform).anchoredPosition = new Vector2 (pos.x, pos.y);
				pos.x += m_ColumnWidth;
			}
			
			// 小框->关卡界面特效
			for(int i = 0; i < upImag.Count; i++)
			{
				// A random start delay of up to 0.1 s staggers the columns.
				float delayTime = Random.Range(0f, 0.1f);
				AY_Tween.MoveTo(upImag[i], AY_Tween.Hash("time", 0.4f, "y", -980, "islocal", true, "delay", delayTime > 0 ? delayTime : 0, "easetype", AY_Tween.EaseType.easeOutBack));
			}

			break;
		}
			
		case "enterFromPlay":	//进场动画
		{
			foreach (GameObject g in upImag) Destroy(g);
			foreach (GameObject g in downImag) Destroy(g);
			upImag.Clear();
			downImag.Clear();
			int imgCount = Mathf.CeilToInt(Mathf.FloorToInt(canvasSize.x / m_ColumnWidth * 10) / 10f) * 2;
			Vector2 pos = new Vector2 (-m_ColumnWidth * (imgCount - 1) / 2, 0);
			for(int i = 0; i < imgCount; i++)
			{
				UnityEngine.UI.Image currImg = AddImage(transform, m_Sprite, "Img_" + i);
				currImg.color = m_BgColor;
				
				// With the top pivot set below, each column's top edge starts at -960 and the
				// tween raises it to 960.
				pos.y = -960;
				upImag.Add(currImg.rectTransform.gameObject);
				(currImg.transform as RectTransform).pivot = new Vector2(0.5f, 1);
				(currImg.transform as RectTransform).anchoredPosition = new Vector2 (pos.x, pos.y);
				pos.x += m_ColumnWidth;
			}
			
			// 小框->关卡界面特效
			for(int i = 0; i < upImag.Count; i++)
			{
				float delayTime = Random.Range(0f, 0.1f);
				AY_Tween.MoveTo(upImag[i], AY_Tween.Hash("time", 0.4f, "y", 960, "islocal", true, "delay", delayTime > 0 ? delayTime : 0, "easetype", AY_Tween.EaseType.easeOutBack));
			}
			
			break;
		}
		}
	}
}
