/*
 * Fills a leaderboard row from a friend: the object is renamed after the friend, and its texts
 * show the rank, name and level.
 */
using RalbeVex.Public;
using UnityEngine;
using UnityEngine.UI;

// One leaderboard row.
public class U_LBPrefab : MonoBehaviour
{
    public Text m_RankText;
    public Text m_NameText;
    public Text m_LevelText;

    public static void Update(U_LBPrefab row, FBFriend friend, int rank)
    {
        row.name = friend.name;
        row.m_RankText.text = rank.ToString();
        row.m_NameText.text = friend.name;
        row.m_LevelText.text = friend.level.ToString();
    }
}
