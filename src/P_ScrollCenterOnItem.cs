using UnityEngine;

// A pager: its children are the pages, and only the current one is shown.
public class P_ScrollCenterOnItem : MonoBehaviour
{
    int m_Index;

    void Start()
    {
        DoChange(m_Index);
    }

    public int GetCurrIndex()
    {
        return m_Index;
    }

    public int GetItemCount()
    {
        return transform.childCount;
    }

    public void DoChange(int index)
    {
        int count = GetItemCount();
        m_Index = Mathf.Max(0, Mathf.Min(index, count - 1));
        for (int i = 0; i < count; i++)
        {
            transform.GetChild(i).gameObject.SetActive(i == m_Index);
        }
    }
}
