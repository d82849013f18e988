/*
 * A click flips the toggle and its checkmark together, then dispatches "SetDoInviteBtn" so the
 * view can update its invite button.
 */
using AYUI.UIFrame;
using UnityEngine;
using UnityEngine.EventSystems;

public class U_InviteToggle : MonoBehaviour, IPointerClickHandler
{
    public GameObject m_Checkmark;
    public bool isOn;

    public static void SetSelected(U_InviteToggle toggle, bool selected)
    {
        toggle.isOn = selected;
        toggle.m_Checkmark.SetActive(selected);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        SetSelected(this, !isOn);
        AY_ViewManager.main.DispatchEvent("SetDoInviteBtn");
    }
}
