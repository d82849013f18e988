/*
 * Full-screen out-of-hints prompt. closeDetail is reset to 0 on each load and set to 1 only when
 * the more-hints button closes the dialog, so closeDetail tells the two ways out apart.
 */
using RalbeVex.Public;
using AYUI.UIFrame;
using UnityEngine;

public class OutOfHintDialog : AY_DialogView
{

    string btnClickAudio = "OnButtonClick";

    public override void OnInit()
    {
        AY_ViewUtil.TransformFullParent(rectTransform);
        base.OnInit();
    }

    public override void OnLoad(object args)
    {
        base.OnLoad(args);
		closeDetail = 0;
    }

	void OnBtnMoreHintsClick()
    {
        AY_AudioMgr.PlaySound(btnClickAudio);
		closeDetail = 1; 
        NormalClose();
    }
}
