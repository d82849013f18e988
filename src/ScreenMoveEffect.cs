/*
 * Slides this object one canvas width or height in local space, driven by animation names.
 */
using UnityEngine;
using AYUI;

public class ScreenMoveEffect : MonoBehaviour, AYUI.UIFrame.IAY_AnimClip {

    [SerializeField]
    private float m_Duration = 0.3f;
    [SerializeField]
    private AY_Tween.EaseType m_ToEaseType = AY_Tween.EaseType.easeOutSine;
    [SerializeField]
    private AY_Tween.EaseType m_FromEaseType = AY_Tween.EaseType.easeOutSine;

    public void Play(string animName) {
        // Names start with "to" or "from" (case-sensitive), followed by Right, Left, Top or
        // Bottom, checked in that order with the first match winning. A Canvas must exist among
        // the parents.
        if (animName.StartsWith("to")) {
            Canvas canvas = GetComponentInParent<Canvas>();
            Rect ScreenRect = canvas.GetComponent<RectTransform>().rect;
            var ht = AY_Tween.Hash("islocal", true, "time", m_Duration, "easetype", m_ToEaseType);
            if (animName.Contains("Right")) {
                // With canvas width 1080 and local x 0, "toRight" targets x 1080. If no direction
                // matches, the hash carries no x or y.
                ht["x"] = transform.localPosition.x + ScreenRect.width;
            } else if (animName.Contains("Left")) {
                ht["x"] = transform.localPosition.x - ScreenRect.width;
            } else if (animName.Contains("Top")) {
                ht["y"] = transform.localPosition.y + ScreenRect.height;
            } else if (animName.Contains("Bottom")) {
                ht["y"] = transform.localPosition.y - ScreenRect.height;
            }
            AY_Tween.MoveTo(gameObject, ht);
        } else if (animName.StartsWith("from")) {
            Canvas canvas = GetComponentInParent<Canvas>();
            Rect ScreenRect = canvas.GetComponent<RectTransform>().rect;
            var ht = AY_Tween.Hash("islocal", true, "time", m_Duration, "easetype", m_FromEaseType);
            if (animName.Contains("Right")) {
                ht["x"] = transform.localPosition.x + ScreenRect.width;
            } else if (animName.Contains("Left")) {
                ht["x"] = transform.localPosition.x - ScreenRect.width;
            } else if (animName.Contains("Top")) {
                ht["y"] = transform.localPosition.y + ScreenRect.height;
            } else if (animName.Contains("Bottom")) {
                ht["y"] = transform.localPosition.y - ScreenRect.height;
            }
            AY_Tween.MoveFrom(gameObject, ht);
        }
    }
}
