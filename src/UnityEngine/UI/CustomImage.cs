/*
 * An Image that, when it has a sprite, draws it as a 3x3 grid of quads around a window of size
 * width by height. The window is placed by distanceX and distanceY from the pivot, not by the
 * sprite's own borders. It can also build four child blockers with EmptyGraphics around the
 * window, so raycasts hit the image area everywhere except the window. The mesh code and
 * GenerateColliders both compute the window edges with the same formula, so a change to one must
 * be made in the other.
 */
using System;
using UnityEngine;
using UnityEngine.Sprites;
using UnityEngine.UI;

namespace UnityEngine.UI
{
	[AddComponentMenu("UI/Custom Image", 13)]
    public class CustomImage : Image
    {
        /// <summary>
        /// Read only by GenerateColliders, so changing it takes effect on the next
        /// GenerateColliders call.
        /// </summary>
        [SerializeField]
        private bool m_GenerateCollider;

        /// <summary>
        /// Offset of the window centre from the pivot along x, in local units; distanceY does the
        /// same along y.
        /// </summary>
        [SerializeField]
        private float m_DistanceX;

        [SerializeField]
        private float m_DistanceY;

        /// <summary>
        /// Window size; m_Height is its height.
        /// </summary>
        [SerializeField]
        private float m_Width;

        [SerializeField]
        private float m_Height;

        /// <summary>
        /// Static, so all instances share these arrays, and each mesh build overwrites them.
        /// </summary>
        static readonly Vector2[] s_VertScratch = new Vector2[4];
        static readonly Vector2[] s_UVScratch = new Vector2[4];
		
        /// <summary>
        /// The blockers in the order top, left, right, bottom; null when collider generation is
        /// off.
        /// </summary>
        RectTransform[] _Colliders;

        public bool generateCollider
        {
            get { return m_GenerateCollider; }
            set { m_GenerateCollider = value; }
        }

        public float distanceX
        {
            get { return m_DistanceX; }
            // Marking the vertices dirty rebuilds the mesh, but the blockers move only when
            // GenerateColliders runs again.
            set
            {
                m_DistanceX = value;
                this.SetVerticesDirty();
            }
        }

        public float distanceY
        {
            get { return m_DistanceY; }
            set
            {
                m_DistanceY = value;
                this.SetVerticesDirty();
            }
        }

        public float width
        {
            get { return m_Width; }
            set
            {
                m_Width = value;
                this.SetVerticesDirty();
            }
        }

        public float height
        {
            get { return m_Height; }
            set
            {
                m_Height = value;
                this.SetVerticesDirty();
            }
        }



        protected override void Start()
        {
            base.Start();
            GenerateColliders();
        }

        /// <summary>
        /// Without a sprite the base Image mesh is drawn, and the window settings have no effect.
        /// </summary>
        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            if (overrideSprite == null)
            {
                base.OnPopulateMesh(toFill);
                return;
            }
            GenerateCustomSlicedSprite(toFill);
        }

        void GenerateCustomSlicedSprite(VertexHelper toFill)
        {
            Vector4 inner;
            Vector4 outer;
            Vector4 padding;
            Vector4 border;

            if (overrideSprite != null)
            {
                outer = DataUtility.GetOuterUV(overrideSprite);
                inner = DataUtility.GetInnerUV(overrideSprite);
                padding = DataUtility.GetPadding(overrideSprite);
                border = overrideSprite.border;
            }
            else
            {
                outer = Vector4.zero;
                inner = Vector4.zero;
                padding = Vector4.zero;
                border = Vector4.zero;
            }

            Rect rect = GetPixelAdjustedRect();
            // Only the padding from the sprite is kept: the window edges computed below replace
            // all four border values.
            border = GetAdjustedBorders(border/pixelsPerUnit, rect);
            padding = padding / pixelsPerUnit;

            s_VertScratch[0] = new Vector2(padding.x, padding.y);
            s_VertScratch[3] = new Vector2(rect.width - padding.z, rect.height - padding.w);

            // Left edge = pivot.x * width + distanceX - width / 2. For example, rect width 400,
            // pivot 0.5, distanceX 20 and window width 100 give a left edge of 170 and a right
            // border of 400 - 170 - 100 = 130, so the window spans 170 to 270.
            border.x = rectTransform.pivot.x * rect.width + m_DistanceX - 0.5f * m_Width;
            border.y = rectTransform.pivot.y * rect.height + m_DistanceY - 0.5f * m_Height;
        
            border.z = rect.width - border.x - m_Width;
            border.w = rect.height - border.y - m_Height;

            s_VertScratch[1].x = border.x;
            s_VertScratch[1].y = border.y;

            s_VertScratch[2].x = rect.width - border.z;
            s_VertScratch[2].y = rect.height - border.w;

            // Converts positions measured from the rect's minimum corner to local coordinates;
            // rect.x and rect.y are negative when the pivot is not at the bottom-left.
            for (int i = 0; i < 4; ++i)
            {
                s_VertScratch[i].x += rect.x;
                s_VertScratch[i].y += rect.y;
            }

            // The UVs run outer edge, inner border, inner border, outer edge, so the window quad
            // shows the sprite's centre region and the outer quads show its border slices.
            s_UVScratch[0] = new Vector2(outer.x, outer.y);
            s_UVScratch[1] = new Vector2(inner.x, inner.y);
            s_UVScratch[2] = new Vector2(inner.z, inner.w);
            s_UVScratch[3] = new Vector2(outer.z, outer.w);

            toFill.Clear();
            // Adds nine quads, column by column; the middle one (x = 1, y = 1) covers the window.
            for (int x = 0; x < 3; ++x)
            {
                int x2 = x + 1;

                for (int y = 0; y < 3; ++y)
                {
                    int y2 = y + 1;
                    AddQuad(toFill,
                        new Vector2(s_VertScratch[x].x, s_VertScratch[y].y),
                        new Vector2(s_VertScratch[x2].x, s_VertScratch[y2].y),
                        color,
                        new Vector2(s_UVScratch[x].x, s_UVScratch[y].y),
                        new Vector2(s_UVScratch[x2].x, s_UVScratch[y2].y));
                }
            }
        }

        /// <summary>
        /// GetComponentsInChildren returns this object first, so the loop skips index 0 and
        /// destroys every other child RectTransform's object, not only old blockers. This overload
        /// does not return inactive children.
        /// </summary>
        public void GenerateColliders()
        {
            var rtArray = GetComponentsInChildren<RectTransform>();
            for (int i=1; i<rtArray.Length; ++i)
            {
                DestroyImmediate(rtArray[i].gameObject);
            }
	        if (!m_GenerateCollider)
	        {
                _Colliders = null;
	        	return;
	        }

            _Colliders = new RectTransform[4];
            for (int i=0; i<4; ++i)
            {
                CreateCollider(i);
            }
            // Uses rectTransform.rect, not the pixel-adjusted rect the mesh uses, together with
            // the same window formula.
            var rect = rectTransform.rect;
            Vector4 border = overrideSprite != null ? overrideSprite.border : Vector4.zero;
            border = GetAdjustedBorders(border / pixelsPerUnit, rect);

            border.x = rectTransform.pivot.x * rect.width + m_DistanceX - 0.5f * m_Width;
            border.y = rectTransform.pivot.y * rect.height + m_DistanceY - 0.5f * m_Height;
        
            border.z = rect.width - border.x - m_Width;
            border.w = rect.height - border.y - m_Height;

            // Blockers are anchored at the top-left, so going down means a negative
            // anchoredPosition.y. The top strip spans the full width over border.w, the left and
            // right strips span the window height beside it, and the bottom strip spans the full
            // width over border.y.
            _Colliders[0].sizeDelta = new Vector2(rect.width, border.w);

            _Colliders[1].anchoredPosition = new Vector2(0, -border.w);
            _Colliders[1].sizeDelta = new Vector2(border.x, m_Height);

            _Colliders[2].anchoredPosition = new Vector2(border.x + m_Width, -border.w);
            _Colliders[2].sizeDelta = new Vector2(border.z, m_Height);

            _Colliders[3].anchoredPosition = new Vector2(0, -border.w - m_Height);
            _Colliders[3].sizeDelta = new Vector2(rect.width, border.y);
        }

        /// <summary>
        /// Only deactivates the blockers; nothing in this class turns them back on.
        /// </summary>
        public void DisableBlockers()
        {
            if (_Colliders != null)
            {
                for (int i=0; i<_Colliders.Length; ++i)
                {
                    _Colliders[i].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Each blocker gets an EmptyGraphics so it takes raycasts without drawing anything. Its
        /// anchors and pivot sit at the parent's top-left corner.
        /// </summary>
        void CreateCollider(int index)
        {
            var colGo = new GameObject("col_" + index, new System.Type[] { typeof(RectTransform), typeof(EmptyGraphics) });
            colGo.transform.SetParent(rectTransform, false);

            var colRect = colGo.GetComponent<RectTransform>();
            colRect.anchorMin = Vector2.up;
            colRect.anchorMax = Vector2.up;
            colRect.pivot = Vector2.up;
            colRect.anchoredPosition3D = Vector3.zero;
            _Colliders[index] = colGo.GetComponent<RectTransform>();
        }

        /// <summary>
        /// When the two borders on one axis add up to more than the rect size, both are scaled down
        /// by the same ratio. For example, borders 60 and 40 on a rect 80 wide give a ratio of 0.8,
        /// which makes them 48 and 32.
        /// </summary>
        Vector4 GetAdjustedBorders(Vector4 border, Rect rect)
        {
            for (int axis = 0; axis <= 1; axis++)
            {
                float combinedBorders = border[axis] + border[axis + 2];
                if (rect.size[axis] < combinedBorders && combinedBorders != 0)
                {
                    float borderScaleRatio = rect.size[axis] / combinedBorders;
                    border[axis] *= borderScaleRatio;
                    border[axis + 2] *= borderScaleRatio;
                }
            }
            return border;
        }

        /// <summary>
        /// Adds the vertices in the order bottom-left, top-left, top-right, bottom-right. Triangles
        /// 0-1-2 and 2-3-0 are offset by the current vertex count, so each call appends a new quad.
        /// </summary>
        static void AddQuad(VertexHelper vertexHelper, Vector2 posMin, Vector2 posMax, Color32 color, Vector2 uvMin, Vector2 uvMax)
        {
            int startIndex = vertexHelper.currentVertCount;

            vertexHelper.AddVert(new Vector3(posMin.x, posMin.y, 0), color, new Vector2(uvMin.x, uvMin.y));
            vertexHelper.AddVert(new Vector3(posMin.x, posMax.y, 0), color, new Vector2(uvMin.x, uvMax.y));
            vertexHelper.AddVert(new Vector3(posMax.x, posMax.y, 0), color, new Vector2(uvMax.x, uvMax.y));
            vertexHelper.AddVert(new Vector3(posMax.x, posMin.y, 0), color, new Vector2(uvMax.x, uvMin.y));

            vertexHelper.AddTriangle(startIndex, startIndex + 1, startIndex + 2);
            vertexHelper.AddTriangle(startIndex + 2, startIndex + 3, startIndex);
        }
    }
}
