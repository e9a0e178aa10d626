// Stand-in for the Unity engine: UI Text, its glyph generator and the UI mesh helpers (VertexHelper, BaseMeshEffect).
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
        public Vector2 uv0;
    }

    public struct TextGenerationSettings
    {
        public Font font;
        public int fontSize;
        public Color color;
        public float lineSpacing;
        public TextAnchor textAnchor;
        public Vector2 generationExtents;
    }

    /// <summary>Lays text out as one square quad per character (font size wide), lines going down.</summary>
    public class TextGenerator
    {
        private readonly List<UIVertex> vertices = new List<UIVertex>();

        public IList<UIVertex> verts => vertices;

        /// <summary>
        /// Font, anchor and extents are ignored in this stub: quads start at (0,0) and run right
        /// and down, font-size squares per character. Unity instead places glyphs by the font's
        /// metrics inside the extents at the chosen anchor.
        /// </summary>
        public bool Populate(string str, TextGenerationSettings settings)
        {
            vertices.Clear();
            float size = settings.fontSize, x = 0, y = 0;
            foreach (char c in str ?? string.Empty)
            {
                if (c == '\n')
                {
                    x = 0;
                    y -= size * settings.lineSpacing;
                    continue;
                }
                Color32 col = settings.color;
                vertices.Add(new UIVertex { position = new Vector3(x, y), color = col, uv0 = new Vector2(0, 1) });
                vertices.Add(new UIVertex { position = new Vector3(x + size, y), color = col, uv0 = new Vector2(1, 1) });
                vertices.Add(new UIVertex { position = new Vector3(x + size, y - size), color = col, uv0 = new Vector2(1, 0) });
                vertices.Add(new UIVertex { position = new Vector3(x, y - size), color = col, uv0 = new Vector2(0, 0) });
                x += size;
            }
            return true;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        public string text = string.Empty;
        public Font font;
        public int fontSize = 14;
        public TextAnchor alignment = TextAnchor.UpperLeft;
        public float lineSpacing = 1f;

        [NonSerialized]
        protected bool m_DisableFontTextureRebuiltCallback;
        [NonSerialized]
        private TextGenerator generator;

        /// <summary>
        /// Nothing in this stub fills the generator, so its verts stay empty until a caller runs
        /// Populate. In Unity the Text's own rebuild populates it.
        /// </summary>
        public TextGenerator cachedTextGenerator => generator ??= new TextGenerator();

        /// <summary>No canvas scaling here: one pixel per unit.</summary>
        public float pixelsPerUnit => 1f;

        public TextGenerationSettings GetGenerationSettings(Vector2 extents)
        {
            return new TextGenerationSettings
            {
                font = font,
                fontSize = fontSize,
                color = color,
                lineSpacing = lineSpacing,
                textAnchor = alignment,
                generationExtents = extents
            };
        }

        /// <summary>The anchor's corner of the rect: x 0/0.5/1 from left to right, y 1/0.5/0 from top to bottom.</summary>
        public static Vector2 GetTextAnchorPivot(TextAnchor anchor)
        {
            int i = (int)anchor;
            return new Vector2((i % 3) * 0.5f, 1f - (i / 3) * 0.5f);
        }
    }

    /// <summary>Vertices and triangle indices of a UI mesh.</summary>
    public class VertexHelper
    {
        private readonly List<UIVertex> vertices = new List<UIVertex>();
        private readonly List<int> indices = new List<int>();

        public void Clear()
        {
            vertices.Clear();
            indices.Clear();
        }

        public void AddVert(Vector3 position, Color32 color, Vector2 uv0)
        {
            vertices.Add(new UIVertex { position = position, color = color, uv0 = uv0 });
        }

        public void AddTriangle(int idx0, int idx1, int idx2)
        {
            indices.Add(idx0);
            indices.Add(idx1);
            indices.Add(idx2);
        }

        /// <summary>Four corners in order, as two triangles.</summary>
        public void AddUIVertexQuad(UIVertex[] verts)
        {
            int start = vertices.Count;
            for (int i = 0; i < 4; i++)
            {
                vertices.Add(verts[i]);
            }
            AddTriangle(start, start + 1, start + 2);
            AddTriangle(start + 2, start + 3, start);
        }

        /// <summary>One vertex per triangle corner.</summary>
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (int i in indices)
            {
                stream.Add(vertices[i]);
            }
        }

        /// <summary>Every three vertices make a triangle.</summary>
        public void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            int start = vertices.Count;
            vertices.AddRange(verts);
            for (int i = 0; i + 2 < verts.Count; i += 3)
            {
                AddTriangle(start + i, start + i + 1, start + i + 2);
            }
        }
    }

    /// <summary>A component that would change its graphic's mesh before drawing; nothing draws here.</summary>
    public abstract class BaseMeshEffect : UIBehaviour
    {
        public abstract void ModifyMesh(VertexHelper vh);
    }
}
