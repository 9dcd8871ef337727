// Shared by the vendor SDK stand-ins (not an SDK itself): records an analytics event in a list that
// tests read and writes it to the log, and runs an SDK callback on the next frame, as the real SDKs
// answer later rather than inside the call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace StubVendor
{
    internal static class EventLog
    {
        // The line is the event's name, then its parameters as "[key, value]" pairs.
        internal static void Record(List<string> events, string sdk, string name, IEnumerable parameters)
        {
            string line = parameters == null ? name : string.Join(" ", new[] { name }.Concat(parameters.Cast<object>()));
            events.Add(line);
            Debug.Log("[" + sdk + "] " + line);
        }
    }

    internal class NextFrame : MonoBehaviour
    {
        Action _Action;

        internal static void Run(Action action)
        {
            var go = new GameObject("NextFrame");
            DontDestroyOnLoad(go);
            go.AddComponent<NextFrame>()._Action = action;
        }

        void Update()
        {
            Action action = _Action;
            _Action = null;
            Destroy(gameObject);
            action?.Invoke();
        }
    }
}
