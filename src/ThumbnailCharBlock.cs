/*
 * Letter cell used in level thumbnails. It shows one character over a sized image.
 */
using UnityEngine;
using UnityEngine.UI;


public class ThumbnailCharBlock : MonoBehaviour {

	[SerializeField]
	private Text m_CharText;
	[SerializeField]
	private Image m_CharImg;

	Vector2 _preferredSize = Vector2.one;
    public float preferredWidth { get { return _preferredSize.x; } }
    public float preferredHeight { get { return _preferredSize.y; } }

    public void SetPreferredSize(Vector2 value) {
        _preferredSize = value;
    }

	public void SetFontSize(int value)
	{
		this.m_CharText.fontSize = value;
	}

    public void SetText(char t) {
        this.m_CharText.text = t.ToString();
        // Hold and null characters deactivate the block while it still keeps its place in the
        // layout list.
        if (t == LevelInfo.HOLD_CHAR || t == LevelInfo.NULL_CHAR) {
            gameObject.SetActive(false);
        } else {
            gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// sizeData becomes the image's sizeDelta, which is the cell size from the layout.
    /// </summary>
    public void SetImg(Sprite sprite, Vector2 sizeData) {
        m_CharImg.sprite = sprite;
        m_CharImg.rectTransform.sizeDelta = sizeData;
    }
}
