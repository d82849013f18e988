using UnityEngine;
using UnityEngine.UI;

// Puts the picture named as the object into the object's Image.
public class StreamTextureLoader : MonoBehaviour
{
    public void Load()
    {
        Image img = GetComponent<Image>();
        if (!img) img = gameObject.AddComponent<Image>();
        img.sprite = Resources.Load<Sprite>(name);
    }
}
