// Stands in for UnityEngine.UI.ScrollRect: drags move the content, kept within the viewport, and moves raise onValueChanged.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [NonSerialized] Vector2 lastPosition;

        public RectTransform content { get; set; }
        public UnityEvent<Vector2> onValueChanged { get; set; } = new UnityEvent<Vector2>();

        RectTransform View => (RectTransform)transform;

        // The content's rect in the view's local space, as (min, max).
        (Vector2 min, Vector2 max) ContentBounds()
        {
            var corners = new Vector3[4];
            content.GetWorldCorners(corners);
            Vector2 a = View.InverseTransformPoint(corners[0]), b = View.InverseTransformPoint(corners[2]);
            return (new Vector2(Math.Min(a.x, b.x), Math.Min(a.y, b.y)), new Vector2(Math.Max(a.x, b.x), Math.Max(a.y, b.y)));
        }

        public float horizontalNormalizedPosition
        {
            get
            {
                if (content == null) return 0;
                var (min, max) = ContentBounds();
                var view = View.rect;
                return Normalized(min.x, max.x, view.xMin, view.width);
            }
            set
            {
                if (content == null) return;
                var (min, max) = ContentBounds();
                var view = View.rect;
                float hidden = max.x - min.x - view.width;
                float newMin = view.xMin - value * hidden;
                MoveContent(new Vector2(newMin - min.x, 0));
            }
        }

        internal Vector2 normalizedPosition
        {
            get
            {
                var (min, max) = ContentBounds();
                var view = View.rect;
                return new Vector2(Normalized(min.x, max.x, view.xMin, view.width), Normalized(min.y, max.y, view.yMin, view.height));
            }
        }

        // Where the view stands along one axis of the content: 0 at its start, 1 at its end.
        static float Normalized(float min, float max, float viewMin, float viewSize)
        {
            float hidden = max - min - viewSize;
            if (hidden <= 0) return viewMin > min ? 1 : 0;
            return (viewMin - min) / hidden;
        }

        // Moves the content by a vector of the view's space, keeping the view inside the content.
        void MoveContent(Vector2 d)
        {
            var (min, max) = ContentBounds();
            var view = View.rect;
            // The content stops hard at the edges, whereas Unity's default elastic movement lets
            // it overshoot and spring back.
            d.x = Clamp(d.x, min.x, max.x, view.xMin, view.xMax);
            d.y = Clamp(d.y, min.y, max.y, view.yMin, view.yMax);
            var worldDelta = View.TransformPoint(d) - View.TransformPoint(Vector3.zero);
            content.position += worldDelta;
        }

        static float Clamp(float d, float min, float max, float viewMin, float viewMax)
        {
            if (max - min <= viewMax - viewMin) return Mathf.Clamp(d, viewMin - min, viewMax - max);
            return Mathf.Clamp(d, viewMax - max, viewMin - min);
        }

        /// <summary>
        /// These are empty because the stub has no inertia or elasticity, whereas Unity records the
        /// start of a drag and stops the scrolling velocity.
        /// </summary>
        void IBeginDragHandler.OnBeginDrag(PointerEventData eventData) { }
        void IEndDragHandler.OnEndDrag(PointerEventData eventData) { }

        /// <summary>
        /// Both axes move on every drag; Unity's horizontal and vertical switches, which can lock
        /// an axis, are absent.
        /// </summary>
        void IDragHandler.OnDrag(PointerEventData eventData)
        {
            if (content == null || !isActiveAndEnabled) return;
            var cam = eventData.pressEventCamera;
            Vector3 from = eventData.position - eventData.delta, to = eventData.position;
            if (cam != null) { from = cam.ScreenToWorldPoint(from); to = cam.ScreenToWorldPoint(to); }
            Vector2 d = View.InverseTransformPoint(to) - View.InverseTransformPoint(from);
            MoveContent(d);
        }

        void LateUpdate()
        {
            if (content == null) return;
            var p = content.anchoredPosition;
            if (p == lastPosition) return;
            lastPosition = p;
            onValueChanged.Invoke(normalizedPosition);
        }
    }
}
