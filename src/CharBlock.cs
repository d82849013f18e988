using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using AYUI.UIFrame;

// One letter cell of the play board; passes a swipe's pointer events to its CoreController.
public class CharBlock : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerUpHandler {
	static readonly Color PressedColor = new Color(1f, 0.8f, 0.3f, 1f);

	public CoreController core;
	public int index;
	Image image;
	Text text;

	void Awake()
	{
		image = gameObject.AddComponent<Image>();
		var letter = new GameObject("Letter");
		letter.transform.SetParent(transform, false);
		text = letter.AddComponent<Text>();
	}

	public void Set(char c, bool pressed, int fontSize)
	{
		text.text = c.ToString();
		text.fontSize = fontSize;
		image.color = pressed ? PressedColor : Color.white;
		gameObject.SetActive(c != LevelInfo.NULL_CHAR);
	}

	// As the screen's touches would: none while a dialog covers it or its input is blocked.
	bool reachable {
		get {
			var view = GetComponentInParent<AY_View>();
			return view == null || view == AY_ViewManager.main.TopView && !AY_ViewManager.main.inputBlocked;
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if (reachable) {
			core.OnBlockDown(index);
		}
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		if (reachable) {
			core.OnBlockEnter(index);
		}
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		core.OnBlockUp();
	}
}
