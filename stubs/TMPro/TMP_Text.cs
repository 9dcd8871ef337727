// Stands in for TextMeshPro (TMPro): text with a plain one-glyph-per-half-em layout and <link> tags.
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public struct TMP_LinkInfo
    {
        internal string linkId;
        internal int linkTextfirstCharacterIndex, linkTextLength;
        public string GetLinkID() => linkId;
    }

    public class TMP_TextInfo
    {
        internal TMP_TextInfo() { }
        public TMP_LinkInfo[] linkInfo = new TMP_LinkInfo[0];
        internal int characterCount;
        internal string[] lines = { "" };
    }

    public abstract class TMP_Text : Graphic
    {
        /// <summary>
        /// Any text between angle brackets is removed as a tag, while TextMeshPro strips only the
        /// tags it knows and shows any others as literal text.
        /// </summary>
        static readonly Regex tag = new Regex("<[^<>]*>");
        static readonly Regex link = new Regex("^<link=\"?([^\">]*)\"?>$");

        internal string m_Text = "";
        public string text { get => m_Text; set { m_Text = value ?? ""; SetVerticesDirty(); } }
        public float fontSize { get; set; } = 36;

        // Rich-text tags are stripped; each <link> records the visible characters it holds.
        public TMP_TextInfo textInfo
        {
            get
            {
                var info = new TMP_TextInfo();
                var visible = new StringBuilder();
                var links = new List<TMP_LinkInfo>();
                int pos = 0, open = -1;
                string id = null;
                foreach (Match m in tag.Matches(m_Text))
                {
                    visible.Append(m_Text, pos, m.Index - pos);
                    pos = m.Index + m.Length;
                    var l = link.Match(m.Value);
                    if (l.Success) { id = l.Groups[1].Value; open = Visible(visible); }
                    else if (m.Value == "</link>" && open >= 0)
                    {
                        links.Add(new TMP_LinkInfo { linkId = id, linkTextfirstCharacterIndex = open, linkTextLength = Visible(visible) - open });
                        open = -1;
                    }
                }
                visible.Append(m_Text, pos, m_Text.Length - pos);
                // Lines break only at '\n', whereas TextMeshPro also wraps a line at the rect's
                // width when word wrapping is on.
                info.lines = visible.ToString().Split('\n');
                info.characterCount = Visible(visible);
                info.linkInfo = links.ToArray();
                return info;
            }
        }

        static int Visible(StringBuilder s) => s.ToString().Replace("\n", "").Length;

        // Each glyph advances half the font size; lines are one font size apart.
        public Bounds bounds
        {
            get
            {
                var lines = textInfo.lines;
                int longest = 0;
                foreach (var l in lines) longest = Mathf.Max(longest, l.Length);
                return new Bounds(Vector3.zero, new Vector3(longest * fontSize * 0.5f, lines.Length * fontSize));
            }
        }

        public void ForceMeshUpdate() => Tick(0);
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_Settings : Object
    {
        internal TMP_Settings() { }
    }

    public static class TMP_TextUtilities
    {
        // The visible characters are spread evenly across the text's screen rect on one line.
        public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
        {
            var info = text.textInfo;
            var r = text.rectTransform.ScreenRect(camera);
            if (info.characterCount == 0 || !r.Contains(position)) return -1;
            int ch = Mathf.Min(info.characterCount - 1, (int)((position.x - r.xMin) / r.width * info.characterCount));
            for (int i = 0; i < info.linkInfo.Length; i++)
            {
                var l = info.linkInfo[i];
                if (ch >= l.linkTextfirstCharacterIndex && ch < l.linkTextfirstCharacterIndex + l.linkTextLength) return i;
            }
            return -1;
        }
    }
}
