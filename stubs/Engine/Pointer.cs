// The input stand-in: queued taps, drags and keys, raycast and delivered through the EventSystem as Unity bubbles them.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace StubEngine
{
    internal static class Pointer
    {
        static readonly List<Vector2[]> gestures = new List<Vector2[]>();
        static readonly List<KeyCode> keys = new List<KeyCode>();

        internal static void Queue(Vector2[] points) => gestures.Add(points);
        internal static void QueueKey(KeyCode key) => keys.Add(key);

        internal static void Reset()
        {
            gestures.Clear();
            keys.Clear();
            Input.keysDown.Clear();
            Input.mousePosition = Vector3.zero;
        }

        internal static void Deliver()
        {
            foreach (var k in keys) Input.keysDown.Add(k);
            keys.Clear();
            var list = gestures.ToArray();
            gestures.Clear();
            foreach (var g in list) Gesture(g);
        }

        static bool Handles(Component c) =>
            c is IPointerDownHandler || c is IPointerUpHandler || c is IPointerClickHandler || c is IBeginDragHandler ||
            c is IDragHandler || c is IEndDragHandler || c is IPointerEnterHandler || c is IPointerExitHandler;

        static bool Live(Component c) => !c.destroyed && (!(c is Behaviour b) || b.isActiveAndEnabled);

        // The topmost (last drawn) active object under the point that has a raycast-target graphic, or a
        // handler where it has no graphic at all; nothing under a canvas whose GraphicRaycaster is off.
        internal static GameObject Raycast(Vector2 point, Camera cam)
        {
            GameObject hit = null;
            foreach (var go in Runtime.All())
            {
                if (!go.activeInHierarchy) continue;
                bool target = false, graphic = false;
                foreach (var c in go.components)
                    if (c is Graphic g && Live(c)) { graphic = true; if (g.raycastTarget && g.Raycast(point, cam)) target = true; }
                // Unity's GraphicRaycaster hits only Graphic components, so in Unity an object
                // with handlers but no graphic gets no pointer events; this stub lets such an
                // object be hit.
                if (!graphic) foreach (var c in go.components) if (Live(c) && Handles(c)) target = true;
                if (target && ((RectTransform)go.transform).ScreenRect(cam).Contains(point) && !RaycasterOff(go.transform)) hit = go;
            }
            return hit;
        }

        static bool RaycasterOff(Transform t)
        {
            for (; t != null; t = t.parent)
                foreach (var c in t.gameObject.components)
                    if (c is GraphicRaycaster r && !r.enabled) return true;
            return false;
        }

        static GameObject Handler<T>(GameObject go)
        {
            for (var t = go?.transform; t != null; t = t.parent)
                foreach (var c in t.gameObject.components)
                    if (c is T && Live(c)) return t.gameObject;
            return null;
        }

        static void Execute<T>(GameObject go, Action<T> call)
        {
            if (go == null) return;
            foreach (var c in go.components.ToArray())
                if (c is T h && Live(c))
                {
                    try { call(h); }
                    catch (Exception e) { Runtime.LogException(e); }
                }
        }

        static void Gesture(Vector2[] points)
        {
            var cam = Camera.main;
            int threshold = EventSystem.current.pixelDragThreshold;
            var data = new PointerEventData { position = points[0], delta = Vector2.zero, pointerId = 0, pressEventCamera = cam };
            Input.mousePosition = points[0];
            var hit = Raycast(points[0], cam);
            var entered = new List<GameObject>();
            for (var t = hit?.transform; t != null; t = t.parent) entered.Add(t.gameObject);
            foreach (var e in entered) Execute<IPointerEnterHandler>(e, h => h.OnPointerEnter(data));

            data.pointerPress = Handler<IPointerDownHandler>(hit);
            Execute<IPointerDownHandler>(data.pointerPress, h => h.OnPointerDown(data));
            data.pointerPress ??= Handler<IPointerClickHandler>(hit);
            // At press time Unity's input module also sends OnInitializePotentialDrag to the drag
            // object; this stub makes no IInitializePotentialDragHandler call.
            data.pointerDrag = Handler<IDragHandler>(hit);
            data.eligibleForClick = true;

            // Every point of the gesture is handled inside one frame, so no Update runs between
            // drag steps, whereas Unity's input module reads one pointer position per frame.
            for (int i = 1; i < points.Length; i++)
            {
                data.delta = points[i] - points[i - 1];
                data.position = points[i];
                Input.mousePosition = points[i];
                if (!data.dragging && data.pointerDrag != null && (points[i] - points[0]).sqrMagnitude >= threshold * threshold)
                {
                    Execute<IBeginDragHandler>(data.pointerDrag, h => h.OnBeginDrag(data));
                    data.dragging = true;
                }
                if (!data.dragging) continue;
                if (data.pointerPress != data.pointerDrag)
                {
                    Execute<IPointerUpHandler>(data.pointerPress, h => h.OnPointerUp(data));
                    data.eligibleForClick = false;
                    data.pointerPress = null;
                }
                Execute<IDragHandler>(data.pointerDrag, h => h.OnDrag(data));
            }

            data.delta = Vector2.zero;
            Execute<IPointerUpHandler>(data.pointerPress, h => h.OnPointerUp(data));
            var click = Handler<IPointerClickHandler>(Raycast(data.position, cam));
            if (data.pointerPress != null && data.pointerPress == click && data.eligibleForClick)
                Execute<IPointerClickHandler>(data.pointerPress, h => h.OnPointerClick(data));
            if (data.dragging) Execute<IEndDragHandler>(data.pointerDrag, h => h.OnEndDrag(data));
            foreach (var e in entered) Execute<IPointerExitHandler>(e, h => h.OnPointerExit(data));
        }
    }
}
