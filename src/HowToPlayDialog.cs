/*
 * Paged how-to-play dialog built on a P_ScrollCenterOnItem scroller. Loading finds the scroller,
 * hides both arrow buttons, and, if m_PreloadStreamAsset is set, tells every StreamTextureLoader
 * child to load. OnArrowBtnClick moves one page and then sets the arrows' interactable state from
 * the new index.
 */
using RalbeVex.Public;
using AYUI;
using AYUI.UIFrame;
using AYUI.Utils;
using UnityEngine;
using UnityEngine.UI;

public class HowToPlayDialog : AY_DialogView {

    [SerializeField]
    private bool m_PreloadStreamAsset = false;

    [SerializeField]
    private Button m_PrevBtn;
    [SerializeField]
    private Button m_NextBtn;
    private P_ScrollCenterOnItem scroller;

    public override void OnLoad (object args)
    {
        base.OnLoad (args);
        scroller = GetComponentInChildren<P_ScrollCenterOnItem>(true);
        // Only m_PrevBtn is checked, so both arrow buttons have to be assigned together.
        if (m_PrevBtn != null)
        {
            m_PrevBtn.gameObject.SetActive(false);
            m_NextBtn.gameObject.SetActive(false);
        }
            
        if (m_PreloadStreamAsset)
        {
            // includeInactive is true, so loaders on hidden pages load as well.
            var loaders = GetComponentsInChildren<StreamTextureLoader>(true);
            foreach(var loader in loaders) {
                loader.Load();
            }
        }
    }

    private void UpdateArrowBtnEnabled()
    {
        // The first and last pages disable one arrow each; pages in between enable both.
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
    /// direction must be "prev" or "next"; any other value changes no page but still refreshes the arrows.
    /// </summary>
    private void OnArrowBtnClick(string direction)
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
