using RalbeVex.Public;
using UnityEngine;
using UnityEngine.UI;

// One invite row; its object carries the U_InviteToggle that a click on the row switches.
public class U_InvitePrefab : MonoBehaviour
{
    public Text m_NameText;
    public FBFriend aFriend;

    public U_InviteToggle selectToggle
    {
        get { return GetComponent<U_InviteToggle>(); }
    }

    public bool isSelected
    {
        get { return selectToggle.isOn; }
    }

    public static void Init(U_InvitePrefab row)
    {
        U_InviteToggle.SetSelected(row.selectToggle, false);
    }

    // The row is named after the friend, so a click can find it by name.
    public static void Update(U_InvitePrefab row, FBFriend friend)
    {
        row.aFriend = friend;
        row.name = friend.name;
        row.m_NameText.text = friend.name;
    }
}
