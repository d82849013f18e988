/*
 * UI graphic that draws a filled circular sector as a triangle fan around the local origin.
 */
using UnityEngine;
using UnityEngine.UI;

public class SectorGraphic : MaskableGraphic {
    enum Orientation {
        CCW,
        CW,
    }

    [SerializeField]
    private Orientation m_Orientation;
    private Texture m_Texture;

    [SerializeField]
    private float m_Radius = 100;
    [SerializeField]
    private float m_Degrees = 30;
    [SerializeField]
    private int m_Segment = 180;
    [SerializeField]
    private float m_BeginDegrees = 0;
    [SerializeField]
    private bool m_Visible = true;

    void Start () {
	
	}

    /// <summary>
    /// Falls back to the default white texture when none is set.
    /// </summary>
    public override Texture mainTexture {
        get {
            return m_Texture == null ? s_WhiteTexture : m_Texture;
        }
    }

    public Texture texture {
        get {
            return m_Texture;
        }
        set {
            if (m_Texture == value) {
                return;
            }
            m_Texture = value;
            SetVerticesDirty();
            SetMaterialDirty();
        }
    }

    /// <summary>
    /// Each setter marks vertices and material dirty only when the value actually changes.
    /// </summary>
    public float Radius {
        get {
            return m_Radius;
        }
        set {
            if (m_Radius != value) {
                m_Radius = value;
                SetVerticesDirty();
                SetMaterialDirty();
            }
        }
    }

    public float Degrees {
        get {
            return m_Degrees;
        }
        set {
            if (m_Degrees != value) {
                m_Degrees = value;
                SetVerticesDirty();
                SetMaterialDirty();
            }
        }
    }

    public float BeginDegrees {
        get {
            return m_BeginDegrees;
        }
        set {
            if (m_BeginDegrees != value) {
                m_BeginDegrees = value;
                SetVerticesDirty();
                SetMaterialDirty();
            }
        }
    }

    public bool Visible {
        get {
            return m_Visible;
        }
        set {
            if(m_Visible != value) {
                m_Visible = value;
                SetVerticesDirty();
                SetMaterialDirty();
            }
        }
    }

    UIVertex[] GetVbo(Vector2[] vertices, Vector2[] uvs) {
        var vbo = new UIVertex[4];
        for (var i = 0; i < vertices.Length; i++) {
            var vert = UIVertex.simpleVert;
            vert.color = color;
            vert.position = vertices[i];
            vert.uv0 = uvs[i];
            vbo[i] = vert;
        }
        return vbo;
    }

    UIVertex GetVboSingle(Vector2 vertex, Vector2 uv) {
        var vert = UIVertex.simpleVert;
        vert.color = color;
        vert.position = vertex;
        vert.uv0 = uv;
        return vert;
    }

    /// <summary>
    /// Vertex 0 is the center and rim vertex i has index i+1. Every vertex uses UV (0,0).
    /// </summary>
    protected override void OnPopulateMesh(VertexHelper vh) {
        vh.Clear();
        if (m_Visible) {
            Vector2 pos;
            Vector2 uv = new Vector2(0, 0);
            vh.AddVert(GetVboSingle(Vector2.zero, uv));
            // Writes the clamp of at least 6 back into the serialized field.
            m_Segment = Mathf.Max(6, m_Segment);
            float unit = m_Segment / 360.0f;
            // unit is segments per degree. With m_Segment 180 and Degrees 30, unit is 0.5, giving
            // 15 triangles of 2 degrees each. Degrees 0 gives no triangles.
            int segment = Mathf.RoundToInt(Degrees * unit);
            for (int i = 0; i < segment + 1; ++i) {
                // The final rim vertex sits exactly at BeginDegrees + Degrees. With Degrees 31.3
                // there are 16 segments, so the last one spans only 1.3 degrees.
                float angle = i < segment ? Mathf.Deg2Rad * (BeginDegrees + i / unit) : Mathf.Deg2Rad * (BeginDegrees + Degrees);
                if (m_Orientation == Orientation.CW) {
                    // CW negates the angle, so the sector sweeps clockwise from BeginDegrees.
                    angle = -angle;
                }
                float cosA = Mathf.Cos(angle);
                float sinA = Mathf.Sin(angle);
                pos = new Vector2(Radius * cosA, Radius * sinA);
                vh.AddVert(GetVboSingle(pos, uv));
                if (i > 0) {
                    // Connects the previous rim vertex to this one.
                    vh.AddTriangle(0, i, i + 1);
                }
            }
        }
    }
}
