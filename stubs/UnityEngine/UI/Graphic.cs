// Stands in for UnityEngine.UI.Graphic, Image and VertexHelper: the mesh is built for real, nothing is drawn.
using System;
using System.Collections.Generic;
using StubEngine;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class VertexHelper
    {
        internal readonly List<Vector3> positions = new List<Vector3>();
        internal readonly List<Color32> colors = new List<Color32>();
        internal readonly List<Vector2> uvs = new List<Vector2>();
        internal readonly List<int> indices = new List<int>();

        internal VertexHelper() { }
        public int currentVertCount => positions.Count;

        public void Clear()
        {
            positions.Clear(); colors.Clear(); uvs.Clear(); indices.Clear();
        }

        public void AddVert(Vector3 position, Color32 color, Vector2 uv0)
        {
            positions.Add(position); colors.Add(color); uvs.Add(uv0);
        }

        public void AddTriangle(int idx0, int idx1, int idx2)
        {
            indices.Add(idx0); indices.Add(idx1); indices.Add(idx2);
        }
    }

    public abstract class Graphic : UIBehaviour
    {
        static Material s_DefaultMaterial;
        internal Color m_Color = Color.white;
        internal Material m_Material;
        [NonSerialized] bool dirty = true;
        [NonSerialized] internal VertexHelper mesh;

        public virtual Color color { get => m_Color; set { m_Color = value; SetVerticesDirty(); } }
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform => (RectTransform)transform;

        public virtual Material material
        {
            get => m_Material ?? (s_DefaultMaterial ??= new Material { name = "Default UI Material" });
            set => m_Material = value;
        }

        public virtual void SetVerticesDirty() => dirty = true;

        // A quad over the rect in the graphic's colour.
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            var r = GetPixelAdjustedRect();
            Color32 c = color;
            vh.Clear();
            vh.AddVert(new Vector3(r.xMin, r.yMin), c, new Vector2(0, 0));
            vh.AddVert(new Vector3(r.xMin, r.yMax), c, new Vector2(0, 1));
            vh.AddVert(new Vector3(r.xMax, r.yMax), c, new Vector2(1, 1));
            vh.AddVert(new Vector3(r.xMax, r.yMin), c, new Vector2(1, 0));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }

        /// <summary>
        /// This ignores the point, the camera and any raycast filters such as masks or canvas
        /// groups, which Unity's Graphic consults.
        /// </summary>
        public virtual bool Raycast(Vector2 sp, Camera eventCamera) => isActiveAndEnabled;

        /// <summary>
        /// This gives the rect unchanged, whereas Unity snaps it to whole pixels on a pixel-perfect
        /// canvas.
        /// </summary>
        public Rect GetPixelAdjustedRect() => rectTransform.rect;

        // The canvas rebuild: a dirty graphic builds its mesh once a frame.
        internal override void Tick(float dt)
        {
            if (!dirty) return;
            dirty = false;
            mesh ??= new VertexHelper();
            try { OnPopulateMesh(mesh); }
            catch (Exception e) { Runtime.LogException(e); }
        }
    }

    /// <summary>
    /// This draws the plain quad of Graphic whatever its sprite or fill amount, whereas Unity's
    /// Image builds its mesh from the sprite's UVs, its type and fillAmount.
    /// </summary>
    public class Image : Graphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }

        internal Sprite m_Sprite, m_OverrideSprite;
        float m_FillAmount = 1;

        public Sprite sprite { get => m_Sprite; set { m_Sprite = value; SetVerticesDirty(); } }
        public Sprite overrideSprite { get => m_OverrideSprite ?? m_Sprite; set { m_OverrideSprite = value; SetVerticesDirty(); } }
        public float fillAmount { get => m_FillAmount; set { m_FillAmount = Mathf.Clamp01(value); SetVerticesDirty(); } }

        // Sprite pixels per unit over the canvas's reference pixels per unit (100).
        public float pixelsPerUnit => (overrideSprite != null ? overrideSprite.pixelsPerUnit : 100) / 100;

        public void SetNativeSize()
        {
            var s = overrideSprite;
            if (s == null) return;
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = 1 / pixelsPerUnit * s.rect.size;
            SetVerticesDirty();
        }
    }

    public sealed class GraphicRaycaster : UIBehaviour { }
}
