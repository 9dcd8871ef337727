// Stands in for UnityEngine.EventSystems: the EventSystem, pointer data, the handler interfaces and UIBehaviour.
namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        protected virtual void Start() { }
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem s_Current;

        // One is made on first use when the scene holds none.
        public static EventSystem current
        {
            get
            {
                // Finds or makes one when none exists, unlike Unity, where current stays null
                // until an EventSystem is enabled.
                if (s_Current == null)
                    s_Current = FindObjectOfType<EventSystem>() ?? new GameObject("EventSystem").AddComponent<EventSystem>();
                return s_Current;
            }
        }

        public int pixelDragThreshold { get; set; } = 10;
    }

    public class PointerEventData
    {
        /// <summary>
        /// Unity's constructor is public and takes an EventSystem.
        /// </summary>
        internal PointerEventData() { }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public int pointerId { get; set; }
        public GameObject pointerDrag { get; set; }
        public Camera pressEventCamera { get; internal set; }
        internal GameObject pointerPress;
        internal bool eligibleForClick, dragging;
    }

    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}
