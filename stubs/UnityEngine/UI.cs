// Stand-in for the Unity engine's UI components as plain data (no rendering): Canvas, graphics, controls.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    public sealed class Canvas : Behaviour { }

    public sealed class CanvasGroup : Behaviour
    {
        [field: SerializeField] public float alpha { get; set; } = 1;
    }

    // Looping particle system: time runs while playing and wraps at duration.
    public sealed class ParticleSystem : Component
    {
        [SerializeField] float m_Duration = 5;
        public float duration => m_Duration;
        public float time { get; set; }
        bool m_Playing;
        public void Play() => m_Playing = true;
        public void Stop() { m_Playing = false; time = 0; }
        void Update() { if (m_Playing) time = (time + Time.deltaTime) % m_Duration; }
    }
}

namespace UnityEngine.UI
{
    public struct UIVertex
    {
        public Vector3 position;
        public Color color;
        public Vector2 uv0;
        public static UIVertex simpleVert => new UIVertex { color = Color.white };
    }

    public class VertexHelper
    {
        public readonly List<UIVertex> verts = new List<UIVertex>();
        public readonly List<int> indices = new List<int>();
        public int currentVertCount => verts.Count;
        public int currentIndexCount => indices.Count;
        public void Clear() { verts.Clear(); indices.Clear(); }
        public void AddVert(UIVertex v) => verts.Add(v);
        public void AddTriangle(int idx0, int idx1, int idx2) => indices.AddRange(new[] { idx0, idx1, idx2 });
    }

    public abstract class Graphic : MonoBehaviour
    {
        protected static Texture2D s_WhiteTexture = new Texture2D(4, 4) { name = "UnityWhite" };
        [SerializeField] Color m_Color = Color.white;
        // The mesh that the canvas would draw, rebuilt by SetVerticesDirty.
        public VertexHelper vertexHelper { get; } = new VertexHelper();
        // The texture that the canvas would draw with, taken by SetMaterialDirty.
        public Texture materialTexture { get; private set; }
        public virtual Color color { get => m_Color; set { if (m_Color != value) { m_Color = value; SetVerticesDirty(); } } }
        public RectTransform rectTransform => (RectTransform)transform;
        public virtual Texture mainTexture => s_WhiteTexture;

        protected virtual void OnEnable() { SetVerticesDirty(); SetMaterialDirty(); }
        /// <summary>
        /// Rebuilds the mesh at once, unlike Unity, which only marks it dirty and rebuilds at the
        /// next canvas update.
        /// </summary>
        public virtual void SetVerticesDirty() { vertexHelper.Clear(); OnPopulateMesh(vertexHelper); }
        public virtual void SetMaterialDirty() => materialTexture = mainTexture;

        // A quad over the rect, as the engine's Graphic draws it.
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            var r = rectTransform.rect;
            vh.Clear();
            for (int i = 0; i < 4; i++)
            {
                var v = UIVertex.simpleVert;
                v.color = color;
                v.uv0 = new Vector2(i / 2, (i + 1) / 2 % 2);
                v.position = new Vector2(r.x + r.width * v.uv0.x, r.y + r.height * v.uv0.y);
                vh.AddVert(v);
            }
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }
    }

    public abstract class MaskableGraphic : Graphic { }

    /// <summary>
    /// Draws the base quad over its rect, not glyphs as Unity's Text does; text and fontSize only
    /// feed the rebuild.
    /// </summary>
    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        [field: SerializeField] public int fontSize { get; set; } = 14;
        public virtual string text { get => m_Text; set { if (m_Text != value) { m_Text = value ?? ""; SetVerticesDirty(); } } }
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced }
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1;
        [field: SerializeField] public Type type { get; set; }
        public Sprite sprite { get => m_Sprite; set { if (m_Sprite != value) { m_Sprite = value; SetVerticesDirty(); SetMaterialDirty(); } } }
        /// <summary>
        /// The mesh stays the plain quad whatever type and fillAmount hold, unlike Unity's Image,
        /// which builds sliced and filled meshes from them.
        /// </summary>
        public float fillAmount { get => m_FillAmount; set { m_FillAmount = Mathf.Clamp01(value); SetVerticesDirty(); } }
        public override Texture mainTexture => m_Sprite != null && m_Sprite.texture != null ? m_Sprite.texture : s_WhiteTexture;
    }

    public class Selectable : MonoBehaviour
    {
        [field: SerializeField] public bool interactable { get; set; } = true;
    }

    /// <summary>
    /// Has no onClick event, unlike Unity's Button.
    /// </summary>
    public class Button : Selectable { }

    public class InputField : Selectable
    {
        [SerializeField] string m_Text = "";
        [SerializeField] Graphic m_Placeholder;
        bool m_Focused;
        public UnityEvent<string> onValueChanged { get; set; } = new UnityEvent<string>();
        public UnityEvent<string> onEndEdit { get; set; } = new UnityEvent<string>();
        public Graphic placeholder => m_Placeholder;
        public string text
        {
            get => m_Text;
            set
            {
                value ??= "";
                if (m_Text == value) return;
                m_Text = value;
                if (m_Placeholder != null) m_Placeholder.enabled = value.Length == 0;
                onValueChanged.Invoke(value);
            }
        }
        public void ActivateInputField() => m_Focused = true;
        // Leaving the field ends the edit, as the engine does when focus goes.
        public void DeactivateInputField(bool clearSelection)
        {
            if (!m_Focused) return;
            m_Focused = false;
            onEndEdit.Invoke(m_Text);
        }
    }
}
