// Stands in for UnityEngine.UI's Selectable controls: Button, InputField, Dropdown, and SpriteState.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public struct SpriteState { }

    public class Selectable : UIBehaviour
    {
        internal Graphic targetGraphic;
        public bool interactable { get; set; } = true;
        public SpriteState spriteState { get; set; }
        // The target graphic is the object's own one unless set.
        public Image image { get => (targetGraphic ??= GetComponent<Graphic>()) as Image; set => targetGraphic = value; }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        internal UnityEvent onClick { get; set; } = new UnityEvent();

        /// <summary>
        /// Any pointer button clicks here, whereas Unity's Button reacts only to the left one.
        /// </summary>
        void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && interactable) onClick.Invoke();
        }
    }

    public class InputField : Selectable
    {
        string m_Text = "";
        public string text { get => m_Text; set => m_Text = value ?? ""; }
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public OptionData(string text) { this.text = text; }
            public string text { get; set; }
        }

        int m_Value;
        public List<OptionData> options { get; set; } = new List<OptionData>();
        /// <summary>
        /// No onValueChanged is raised, unlike Unity's Dropdown.
        /// </summary>
        public int value { get => m_Value; set => m_Value = options.Count == 0 ? 0 : Mathf.Clamp(value, 0, options.Count - 1); }
    }
}
