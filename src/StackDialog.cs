using RalbeVex.Public;
using UnityEngine;
using UnityEngine.UI;
using AYUI.UIFrame;

public class StackDialog : AY_DialogView
{
    [SerializeField]
    bool m_PreloadStreamAsset;
    [SerializeField]
    Button m_PrevBtn;
    [SerializeField]
    Button m_NextBtn;

    /// <summary>
    /// The pager among the dialog's children, found in OnLoad.
    /// </summary>
    P_ScrollCenterOnItem scroller;

    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        scroller = GetComponentInChildren<P_ScrollCenterOnItem>(true);

        AY_ViewUtil.TransformFullParent(rectTransform);

        // Both arrows start hidden on load.
        m_PrevBtn.gameObject.SetActive(false);
        m_NextBtn.gameObject.SetActive(false);
        if (m_PreloadStreamAsset)
        {
            var loaders = GetComponentsInChildren<StreamTextureLoader>(true);
            foreach (var loader in loaders)
            {
                loader.Load();
            }
        }
    }

    /// <summary>
    /// The first and last positions disable one button each; middle indexes enable both.
    /// </summary>
    void UpdateArrowBtnEnabled()
    {
        if (scroller.GetCurrIndex() <= 0)
        {
            m_PrevBtn.interactable = false;
            m_NextBtn.interactable = true;
        }
        else if (scroller.GetCurrIndex() >= scroller.GetItemCount() - 1)
        {
            m_PrevBtn.interactable = true;
            m_NextBtn.interactable = false;
        }
        else
        {
            m_PrevBtn.interactable = true;
            m_NextBtn.interactable = true;
        }
    }

    /// <summary>
    /// direction must be "prev" or "next"; any other value only refreshes the arrows.
    /// </summary>
    void OnArrowBtnClick(string direction)
    {
        if (direction == "prev")
        {
            scroller.DoChange(scroller.GetCurrIndex() - 1);
        }
        else if (direction == "next")
        {
            scroller.DoChange(scroller.GetCurrIndex() + 1);
        }
        UpdateArrowBtnEnabled();
    }

}
