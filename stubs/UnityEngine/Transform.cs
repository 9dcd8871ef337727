// Stands in for UnityEngine.Transform, RectTransform and RectTransformUtility: the hierarchy and its geometry.
using System;
using System.Collections.Generic;
using StubEngine;

namespace UnityEngine
{
    public class Transform : Component
    {
        [NonSerialized] internal Transform m_Parent;
        [NonSerialized] internal List<Transform> children = new List<Transform>();
        internal Vector3 m_LocalPosition;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value; }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
        public Vector3 localEulerAngles { get => m_LocalRotation.eulerAngles; set => m_LocalRotation = Quaternion.Euler(value); }

        public Vector3 position
        {
            get => m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition);
            set => m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value);
        }

        internal Quaternion rotation
        {
            get => m_Parent == null ? m_LocalRotation : Quaternion.Mul(m_Parent.rotation, m_LocalRotation);
            set => m_LocalRotation = m_Parent == null ? value : Quaternion.Mul(Quaternion.Inverse(m_Parent.rotation), value);
        }

        internal Vector3 lossyScale => m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);

        internal Vector3 TransformPoint(Vector3 p)
        {
            var local = m_LocalPosition + Quaternion.Rotate(m_LocalRotation, Vector3.Scale(m_LocalScale, p));
            return m_Parent == null ? local : m_Parent.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (m_Parent != null) p = m_Parent.InverseTransformPoint(p);
            p = Quaternion.Rotate(Quaternion.Inverse(m_LocalRotation), p - m_LocalPosition);
            return new Vector3(Div(p.x, m_LocalScale.x), Div(p.y, m_LocalScale.y), Div(p.z, m_LocalScale.z));
        }

        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public Transform parent { get => m_Parent; set => SetParent(value); }

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == m_Parent) return;
            for (var p = parent; p != null; p = p.m_Parent)
                if (p == this) { Debug.LogError("Cannot make a transform a child of itself."); return; }
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool was = go.activeInHierarchy;
            if (m_Parent != null) m_Parent.children.Remove(this); else Runtime.roots.Remove(go);
            m_Parent = parent;
            if (parent != null) parent.children.Add(this); else Runtime.roots.Add(go);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                var ps = parent == null ? Vector3.one : parent.lossyScale;
                m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            if (was != go.activeInHierarchy) Runtime.ActivationChanged(go);
        }

        List<Transform> Siblings => m_Parent != null ? m_Parent.children : null;

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public void SetSiblingIndex(int index)
        {
            if (m_Parent == null)
            {
                Runtime.roots.Remove(go);
                Runtime.roots.Insert(Math.Clamp(index, 0, Runtime.roots.Count), go);
                return;
            }
            var list = Siblings;
            list.Remove(this);
            list.Insert(Math.Clamp(index, 0, list.Count), this);
        }
    }

    public sealed class RectTransform : Transform
    {
        internal Vector2 m_SizeDelta = new Vector2(100, 100);
        internal Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        internal Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        internal Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);

        // Anchors are taken as sitting at the parent's centre: anchoredPosition is localPosition's x and y.
        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        public Vector3 anchoredPosition3D { get => localPosition; set => localPosition = value; }
        public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }
        public Vector2 pivot { get => m_Pivot; set => m_Pivot = value; }
        /// <summary>
        /// Anchors are only stored here, and rect and positions ignore them. In Unity, the rect
        /// stretches between the anchors and is placed relative to them.
        /// </summary>
        public Vector2 anchorMin { get => m_AnchorMin; set => m_AnchorMin = value; }
        public Vector2 anchorMax { get => m_AnchorMax; set => m_AnchorMax = value; }

        public Vector2 offsetMin
        {
            get => anchoredPosition - Vector2.Scale(sizeDelta, pivot);
            set
            {
                var d = value - offsetMin;
                sizeDelta -= d;
                anchoredPosition += Vector2.Scale(d, Vector2.one - pivot);
            }
        }

        public Vector2 offsetMax
        {
            get => anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot);
            set
            {
                var d = value - offsetMax;
                sizeDelta += d;
                anchoredPosition += Vector2.Scale(d, pivot);
            }
        }

        // Anchors are taken as one point, so the size is sizeDelta.
        public Rect rect => new Rect(-m_Pivot.x * m_SizeDelta.x, -m_Pivot.y * m_SizeDelta.y, m_SizeDelta.x, m_SizeDelta.y);

        public void GetWorldCorners(Vector3[] corners)
        {
            var r = rect;
            corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin));
            corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax));
            corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax));
            corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin));
        }

        // The screen rectangle that holds the world corners, as seen by the camera (or world units as pixels).
        internal Rect ScreenRect(Camera cam)
        {
            var c = new Vector3[4];
            GetWorldCorners(c);
            float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
            foreach (var w in c)
            {
                var s = cam != null ? cam.WorldToScreenPoint(w) : w;
                x0 = Math.Min(x0, s.x); y0 = Math.Min(y0, s.y); x1 = Math.Max(x1, s.x); y1 = Math.Max(y1, s.y);
            }
            return new Rect(x0, y0, x1 - x0, y1 - y0);
        }
    }

    public static class RectTransformUtility
    {
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out var world)) return false;
            var local = rect.InverseTransformPoint(world);
            return rect.rect.Contains(local);
        }

        // The point on the rectangle's plane under the screen point (the plane faces the camera).
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            var z = rect.position.z;
            if (cam == null) { worldPoint = new Vector3(screenPoint.x, screenPoint.y, z); return true; }
            // Only an orthographic projection is handled here: the point comes from the camera's
            // screen-to-world mapping at the rectangle's depth, and the result is always true.
            // Unity casts a ray through a camera of either kind and returns false when the ray
            // misses the plane.
            var camZ = cam.transform.position.z;
            worldPoint = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, z - camZ));
            return true;
        }
    }
}
