/*
 * Plays the sibling AY_GridView's item enter or exit animation when asked for an animation named
 * "enter" or "exit", ignoring case; any other name does nothing.
 */
using UnityEngine;
using AYUI;

[RequireComponent(typeof(AY_GridView))]
public class GridViewEffect : MonoBehaviour, AYUI.UIFrame.IAY_AnimClip {

    public void Play(string animName) {
        AY_GridView view = GetComponent<AY_GridView>();
        if (view != null) {
            if (animName.ToLower() == "enter") {
                view.PlayItemsEnterAnim();
            } else if (animName.ToLower() == "exit") {
                view.PlayItemsExitAnim();
            }
        }
    }
}
