// Stands in for the PaperPlaneTools native alert plug-in: Show writes the alert to the log and
// presses its positive button on the next frame, so the alert is never dismissed otherwise.
using System;
using StubVendor;
using UnityEngine;

namespace PaperPlaneTools
{
    public class Alert
    {
        readonly string _Text;
        Action _Positive;

        public Alert(string title, string message) { _Text = title + ": " + message; }

        public Alert SetPositiveButton(string text, Action action)
        {
            _Positive = action;
            return this;
        }

        public Alert SetOnDismiss(Action action) => this;

        public void Show()
        {
            Debug.Log("[Alert] " + _Text);
            NextFrame.Run(() => _Positive?.Invoke());
        }
    }
}
