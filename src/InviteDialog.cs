/*
 * Lists the player's invitable Facebook friends as selectable rows and sends invites to the chosen
 * ones. Loading shows a loading hud and registers SetDoInviteBtn with the view manager under
 * "SetDoInviteBtn". After the enter animation, UpdateInvitePanel replaces the rows with one per
 * entry in AY_Facebook.fbInvitableFriends and hides the hud. DoInvite collects the selected fbIds,
 * unselects those rows and closes the dialog, then Invite sends the request and blocks input until
 * the callback.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using AYUI;
using AYUI.UIFrame;
using AYUI.Framework;
using AYUI.Utils;
using RalbeVex.Public;
using UnityEngine.UI;

public class InviteDialog : AY_DialogView
{
    private List<string> inviteIDs = new List<string>();
    private List<U_InvitePrefab> AllInvitePrefabs = new List<U_InvitePrefab>();

    public RectTransform InvitePool;
    public GameObject InvitePrefab;
    public GameObject Invitebtn;
    public GameObject InviteMask;

    [SerializeField]
    private Text m_NonInvitableText;

    public override void OnLoad(object args) {
        base.OnLoad(args);
        // The hud shown here is hidden again in UpdateInvitePanel once the rows are built.
        AY_ViewManager.SetLoadingHud(true, 8f, false);
        viewManager.AddListener("SetDoInviteBtn", SetDoInviteBtn);
        m_NonInvitableText.gameObject.SetActive(false);
        m_NonInvitableText.text = AY_Localization.GetText("NonInvitableFriends");
    }

    public override void OnEnterEnd() {
        base.OnEnterEnd();
        UpdateInvitePanel();
    }

    void OnBtnDoInviteClick()
    {
        DoInvite();
    }

    private void UpdateInvitePanel()
    {
        // Old rows are destroyed first, so calling this again does not duplicate friends.
        foreach (U_InvitePrefab p in AllInvitePrefabs) Destroy(p.gameObject);
        AllInvitePrefabs.Clear();
        AY_ViewManager.main.SetEnable();
        AY_ViewManager.SetLoadingHud(false, 8f, false);

        FBFriend[] friends = AY_Facebook.fbInvitableFriends.Values.ToArray();
        // The test flag forces an empty list, which shows the no-friends text.
        if (GameApp.player._non_invitable_friends_test) friends = new FBFriend[0];

        if (friends.Length < 1) m_NonInvitableText.gameObject.SetActive(true);
        else m_NonInvitableText.gameObject.SetActive(false);

        int length = friends.Length;
        for (int i = 0; i < length; ++i)
        {
            U_InvitePrefab prefab = Instantiate(InvitePrefab).GetComponent<U_InvitePrefab>();
            U_InvitePrefab.Init(prefab);
            // The row keeps its world position when parented, so its scale is reset to one
            // afterwards.
            prefab.transform.SetParent(InvitePool, true);
            prefab.transform.localScale = Vector3.one;

            U_InvitePrefab.Update(prefab, friends[i]);
            AllInvitePrefabs.Add(prefab);
        }

        InvitePool.anchoredPosition = new Vector2(InvitePool.sizeDelta.x, 0);
        SetDoInviteBtn();
    }

    /// <summary>
    /// The invite button shows as soon as any row is selected; with no rows, or none selected, the
    /// mask shows instead.
    /// </summary>
    public void SetDoInviteBtn()
    {
        for (int i = 0; i < AllInvitePrefabs.Count; i++)
        {
            if (AllInvitePrefabs[i].isSelected)
            {
                InviteMask.SetActive(false);
                Invitebtn.SetActive(true);
                return;
            }
        }
        InviteMask.SetActive(true);
        Invitebtn.SetActive(false);
    }

    public void DoInvite() {
        // Cleared on each call so that only this round's selections are sent.
        inviteIDs.Clear();
        for (int i = 0; i < AllInvitePrefabs.Count; i++)
        {
            if (AllInvitePrefabs[i].isSelected)
            {
                inviteIDs.Add(AllInvitePrefabs[i].aFriend.fbId);
                U_InviteToggle.SetSelected(AllInvitePrefabs[i].selectToggle, false);
            }
        }
        // The dialog is closed before Invite runs. The callback therefore uses only the view
        // manager and none of this dialog's objects.
        AY_ViewManager.main.CloseCurrDialogByDef();
        Invite();
    }

    private void Invite()
    {
        AY_ViewManager.main.SetDisable();
        AY_ViewManager.SetLoadingHud(true, 8f, false);
        AY_Facebook.InviteFriends(string.Format(AY_Localization.GetText("FBInviteTitle"), AY_Facebook.me.name), AY_Localization.GetText("FBInviteMessage"), inviteIDs
            , (bool success) => {
            AY_ViewManager.main.SetEnable();
            AY_ViewManager.SetLoadingHud(false, 8f, false);
            // Only success shows a message; a failure just restores input and hides the hud.
            if (success) AY_ViewManager.ShowMessage("Hint", AY_Localization.GetText("FacebookSend"));
        });
    }
}
