using UnityEngine;
using UnityEngine.UI;

// Puts the picture named m_Path (the object's name when empty) into the object's Image.
public class StreamTextureLoader : MonoBehaviour
{
    [SerializeField]
    string m_Path;

    public void Load()
    {
        Image img = GetComponent<Image>();
        if (!img) img = gameObject.AddComponent<Image>();
        img.sprite = Resources.Load<Sprite>(string.IsNullOrEmpty(m_Path) ? name : m_Path);
    }
}
