// Stands in for UnityEngine.Component and UnityEngine.Behaviour.
using System;
using StubEngine;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();

        // Called once the component sits on its GameObject, before Awake.
        internal virtual void Added() { }
        // Called each frame on active components, after the coroutines.
        internal virtual void Tick(float dt) { }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                Runtime.Refresh(this);
            }
        }

        internal bool isActiveAndEnabled => m_Enabled && go.activeInHierarchy;
    }
}
