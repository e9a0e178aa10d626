// Stand-in for the Unity engine: UI graphics (Graphic, Image), layout state and CanvasGroup; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>Group alpha, kept as state.</summary>
    public class CanvasGroup : Behaviour
    {
        [SerializeField]
        private float m_Alpha = 1f;

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = Mathf.Clamp01(value); }
        }
    }
}

namespace UnityEngine.UI
{
    /// <summary>Base of the UI graphics: colour and the mesh it would draw.</summary>
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform => transform as RectTransform;

        /// <summary>No pixel-perfect canvas here: the point stays as it is.</summary>
        public Vector2 PixelAdjustPoint(Vector2 point)
        {
            return point;
        }

        /// <summary>The mesh a plain graphic draws: one quad over its rect in its colour. Nothing calls it here.</summary>
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            Rect r = rectTransform.rect;
            vh.Clear();
            vh.AddVert(new Vector3(r.xMin, r.yMin), color, new Vector2(0, 0));
            vh.AddVert(new Vector3(r.xMin, r.yMax), color, new Vector2(0, 1));
            vh.AddVert(new Vector3(r.xMax, r.yMax), color, new Vector2(1, 1));
            vh.AddVert(new Vector3(r.xMax, r.yMin), color, new Vector2(1, 0));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        [SerializeField]
        private Sprite m_OverrideSprite;
        [SerializeField]
        private float m_FillAmount = 1f;

        /// <summary>Shown instead of sprite while set; reads back sprite when unset.</summary>
        public Sprite overrideSprite
        {
            get { return m_OverrideSprite != null ? m_OverrideSprite : sprite; }
            set { m_OverrideSprite = value; }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        /// <summary>Sizes the rect to the shown sprite's pixel size.</summary>
        public void SetNativeSize()
        {
            Sprite shown = overrideSprite;
            if (shown != null && rectTransform != null)
            {
                rectTransform.sizeDelta = new Vector2(shown.rect.width, shown.rect.height);
            }
        }
    }

    public class HorizontalLayoutGroup : UIBehaviour
    {
        public float spacing;
    }
}
