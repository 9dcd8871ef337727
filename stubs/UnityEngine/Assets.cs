// Stands in for Unity's asset types: Texture, Texture2D, Sprite, Material, Shader, Mesh, Font, CharacterInfo, TextAsset.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        internal int m_Width = 100, m_Height = 100;
        internal Texture() { }
        public int width => m_Width;
        public int height => m_Height;
    }

    public sealed class Texture2D : Texture
    {
        internal Texture2D() { }
        internal Texture2D(int width, int height) { m_Width = width; m_Height = height; }
    }

    public sealed class Sprite : Object
    {
        internal Texture2D texture;
        internal Rect m_Rect = new Rect(0, 0, 100, 100);
        internal Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        internal Vector4 m_Border = Vector4.zero;
        internal float pixelsPerUnit = 100;

        internal Sprite() { }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, m_Rect = rect, m_Pivot = pivot, name = texture != null ? texture.name : "" };

        public Rect rect => m_Rect;
        public Vector4 border => m_Border;

        public Bounds bounds
        {
            get
            {
                var size = 1 / pixelsPerUnit * new Vector3(m_Rect.width, m_Rect.height);
                return new Bounds(new Vector3((0.5f - m_Pivot.x) * size.x, (0.5f - m_Pivot.y) * size.y), size);
            }
        }
    }

    public sealed class Material : Object
    {
        internal readonly Dictionary<int, Color> colors = new Dictionary<int, Color>();
        internal readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        internal Material() { }
        internal Material(Material source)
        {
            name = source.name;
            colors = new Dictionary<int, Color>(source.colors);
            floats = new Dictionary<int, float>(source.floats);
        }
        public void SetColor(int nameID, Color value) => colors[nameID] = value;
        public void SetFloat(int nameID, float value) => floats[nameID] = value;
    }

    public static class Shader
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out var id)) ids[name] = id = ids.Count + 1;
            return id;
        }
    }

    public sealed class Mesh : Object
    {
        public Mesh() { }
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        /// <summary>
        /// Indices are not checked on assignment, whereas Unity rejects a triangle array that is
        /// not a multiple of three or refers past vertices.Length; here such indices fail only
        /// later, in RecalculateNormals.
        /// </summary>
        public int[] triangles { get; set; } = new int[0];
        internal Bounds bounds;

        public void RecalculateBounds()
        {
            if (vertices.Length == 0) { bounds = default; return; }
            Vector3 min = vertices[0], max = vertices[0];
            foreach (var v in vertices)
            {
                min = new Vector3(Mathf.Min(min.x, v.x), Mathf.Min(min.y, v.y), Mathf.Min(min.z, v.z));
                max = new Vector3(Mathf.Max(max.x, v.x), Mathf.Max(max.y, v.y), Mathf.Max(max.z, v.z));
            }
            bounds = new Bounds(0.5f * (min + max), max - min);
        }

        // Each vertex gets the normalised sum of the normals of the triangles that use it.
        public void RecalculateNormals()
        {
            var n = new Vector3[vertices.Length];
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                Vector3 a = vertices[triangles[i]], b = vertices[triangles[i + 1]], c = vertices[triangles[i + 2]];
                var f = Vector3.Cross(b - a, c - a);
                n[triangles[i]] += f; n[triangles[i + 1]] += f; n[triangles[i + 2]] += f;
            }
            for (int i = 0; i < n.Length; i++)
                n[i] = n[i].magnitude > 0 ? 1 / n[i].magnitude * n[i] : n[i];
            normals = n;
        }
    }

    public struct CharacterInfo
    {
        public int advance;
    }

    public sealed class Font : Object
    {
        internal Font() { }

        // Plain metrics: every glyph advances half the font size (a space a quarter).
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size)
        {
            // Gives true for every character, whereas Unity's gives false for a glyph that has not
            // yet been requested into the font texture.
            info = new CharacterInfo { advance = Mathf.RoundToInt(size * (ch == ' ' ? 0.25f : 0.5f)) };
            return true;
        }
    }

    public sealed class TextAsset : Object
    {
        readonly string m_Text;
        internal TextAsset() : this("") { }
        internal TextAsset(string text) { m_Text = text; }
        public string text => m_Text;
    }
}
