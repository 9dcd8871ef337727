// Stands in for Unity's Camera (orthographic projection), renderers, Canvas, CanvasGroup and ParticleSystem.
using System;
using StubEngine;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5;
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);

        /// <summary>
        /// Unity returns the first enabled camera tagged MainCamera, or null if there is none. This
        /// stub picks by the name "Main Camera" and falls back to any enabled camera.
        /// </summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (var c in Runtime.Components(true))
                    if (c is Camera cam && cam.enabled)
                    {
                        if (cam.name == "Main Camera") return cam;
                        first ??= cam;
                    }
                return first;
            }
        }

        Rect PixelRect => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);
        float PixelsPerUnit => PixelRect.height / (2 * orthographicSize);

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var p = PixelRect;
            var local = Quaternion.Rotate(Quaternion.Inverse(transform.rotation), position - transform.position);
            return new Vector3(p.center.x + local.x * PixelsPerUnit, p.center.y + local.y * PixelsPerUnit, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var p = PixelRect;
            var local = new Vector3((position.x - p.center.x) / PixelsPerUnit, (position.y - p.center.y) / PixelsPerUnit, position.z);
            return transform.position + Quaternion.Rotate(transform.rotation, local);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            var p = PixelRect;
            return new Vector3((position.x - p.x) / p.width, (position.y - p.y) / p.height, position.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 position) => ScreenToViewportPoint(WorldToScreenPoint(position));
    }

    public class Renderer : Component
    {
        internal Material m_Material;
        [NonSerialized] bool instanced;

        // As in Unity, reading material gives this renderer its own copy.
        public Material material
        {
            get
            {
                if (!instanced) { m_Material = m_Material != null ? new Material(m_Material) : new Material(); instanced = true; }
                return m_Material;
            }
            set { m_Material = value; instanced = false; }
        }
    }

    public sealed class MeshRenderer : Renderer { }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }

    public sealed class Canvas : Behaviour
    {
        // Dirty graphics build their meshes now.
        public static void ForceUpdateCanvases()
        {
            foreach (var g in Host.FindAll<UnityEngine.UI.Graphic>()) g.Tick(0);
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
    }

    public sealed class ParticleSystem : Component
    {
        /// <summary>
        /// Every system lives for one second here, whereas Unity uses the system's configured
        /// duration and its particles' lifetimes.
        /// </summary>
        const float duration = 1;
        [NonSerialized] float elapsed;

        // A system plays on awake and lives for its duration.
        public void Play() => elapsed = 0;
        public bool IsAlive(bool withChildren)
        {
            if (elapsed < duration) return true;
            if (withChildren)
                foreach (var p in GetComponentsInChildren<ParticleSystem>())
                    if (p != this && p.elapsed < duration) return true;
            return false;
        }
        internal override void Tick(float dt) => elapsed += dt;
    }
}
