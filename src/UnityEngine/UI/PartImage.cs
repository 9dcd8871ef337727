/*
 * An Image that, when it has a sprite, draws one quad showing only part of the sprite. centerUV
 * sets the centre as a fraction of the sprite's UV range, and sizeUV sets what fraction of the
 * width and height is shown. The quad fills the rect minus the sprite's padding, so the chosen
 * part is stretched across the whole drawing area.
 */
using UnityEngine;
using UnityEngine.Sprites;
using UnityEngine.UI;

namespace UnityEngine.UI
{
	[AddComponentMenu("UI/Part Image", 14)]
    public class PartImage : Image
    {
        /// <summary>
        /// The defaults, centre (0.5, 0.5) and size one, show the whole sprite.
        /// </summary>
        [SerializeField]
        private Vector2 m_CenterUV = new Vector2(0.5f, 0.5f);

        [SerializeField]
        private Vector2 m_SizeUV = Vector2.one;

        public Vector2 centerUV
        {
            get { return m_CenterUV; }
            set
            {
                m_CenterUV = value;
                this.SetVerticesDirty();
            }
        }
        


        public Vector2 sizeUV
        {
            get { return m_SizeUV; }
            set
            {
                m_SizeUV = value;
                this.SetVerticesDirty();
            }
        }


        protected override void OnPopulateMesh(VertexHelper vh)
        {
            if (overrideSprite == null)
            {
                base.OnPopulateMesh(vh);
                return;
            }
            GeneratePartSprite(vh);
        }

        void GeneratePartSprite(VertexHelper vh)
        {
            Vector4 drawingDimensions = GetDrawingDimensions();
            Vector4 outerUv = DataUtility.GetOuterUV(overrideSprite);

            float u = outerUv.z - outerUv.x;
            float v = outerUv.w - outerUv.y;

            // For example, outer U 0.2 to 0.6, centerUV.x 0.25 and sizeUV.x 0.5 give a range of
            // 0.4, a centre of 0.3 and a half-width of 0.1, so U spans 0.2 to 0.4. Values outside
            // 0 to 1 sample outside the sprite's own UV rect.
            float centerU = outerUv.x + m_CenterUV.x * u;
            float centerV = outerUv.y + m_CenterUV.y * v;

            u *= 0.5f*m_SizeUV.x;
            v *= 0.5f*m_SizeUV.y;

            outerUv.x = centerU - u;
            outerUv.z = centerU + u;
            outerUv.y = centerV - v;
            outerUv.w = centerV + v;

            Color32 color32 = color;
            vh.Clear();
            // Same vertex order and triangles as a standard quad: bottom-left, top-left,
            // top-right, bottom-right.
            vh.AddVert(new Vector3(drawingDimensions.x, drawingDimensions.y), color32, new Vector2(outerUv.x, outerUv.y));
            vh.AddVert(new Vector3(drawingDimensions.x, drawingDimensions.w), color32, new Vector2(outerUv.x, outerUv.w));
            vh.AddVert(new Vector3(drawingDimensions.z, drawingDimensions.w), color32, new Vector2(outerUv.z, outerUv.w));
            vh.AddVert(new Vector3(drawingDimensions.z, drawingDimensions.y), color32, new Vector2(outerUv.z, outerUv.y));

            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }

        /// <summary>
        /// Converts the padding into fractions of the sprite's pixel size, then maps those
        /// fractions onto the pixel-adjusted rect. For example, a sprite 100 wide with left padding
        /// 10, on a rect starting at x = -50 and 200 wide, starts drawing at -30.
        /// </summary>
        Vector4 GetDrawingDimensions()
        {
            var padding = DataUtility.GetPadding(overrideSprite);
            var size = new Vector2(overrideSprite.rect.width, overrideSprite.rect.height);

            Rect r = GetPixelAdjustedRect();
            int spriteW = Mathf.RoundToInt(size.x);
            int spriteH = Mathf.RoundToInt(size.y);
            var v = new Vector4(
                    padding.x / spriteW,
                    padding.y / spriteH,
                    (spriteW - padding.z) / spriteW,
                    (spriteH - padding.w) / spriteH);

            v = new Vector4(r.x + r.width * v.x,
                    r.y + r.height * v.y,
                    r.x + r.width * v.z,
                    r.y + r.height * v.w);
            return v;
        }
    }
}
