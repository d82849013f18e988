/*
 * Dialog with no code of its own; all its behavior comes from AY_DialogView.
 */
using RalbeVex.Public;
using UnityEngine;

public class SwipeDialog : AYUI.UIFrame.AY_DialogView
{
}
