// Stands in for UnityEngine.Sprites.DataUtility: a sprite's UVs and padding, from its rect within its texture.
namespace UnityEngine.Sprites
{
    public static class DataUtility
    {
        static Vector2 TexSize(Sprite s) => s.texture != null ? new Vector2(s.texture.width, s.texture.height) : s.rect.size;

        public static Vector4 GetOuterUV(Sprite sprite)
        {
            var t = TexSize(sprite);
            var r = sprite.rect;
            return new Vector4(r.xMin / t.x, r.yMin / t.y, r.xMax / t.x, r.yMax / t.y);
        }

        public static Vector4 GetInnerUV(Sprite sprite)
        {
            var t = TexSize(sprite);
            var r = sprite.rect;
            var b = sprite.border;
            return new Vector4((r.xMin + b.x) / t.x, (r.yMin + b.y) / t.y, (r.xMax - b.z) / t.x, (r.yMax - b.w) / t.y);
        }

        // Sprites here are not trimmed, so there is no padding.
        public static Vector4 GetPadding(Sprite sprite) => Vector4.zero;
    }
}
