/*
 * Dialog view with no behavior beyond what AY_DialogView provides.
 */
using AYUI.UIFrame;
using RalbeVex.Public;
using UnityEngine;

public class DailyFailedDialog : AY_DialogView
{
}
