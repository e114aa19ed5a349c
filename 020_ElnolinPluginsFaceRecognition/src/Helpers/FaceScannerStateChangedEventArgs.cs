/*
 * Event data carrying a single IsStarted flag for state-change notifications.
 */
using System;

namespace Elnolin.Plugins.FaceRecognition.Helpers
{
    public class FaceScannerStateChangedEventArgs : EventArgs
    {
        public bool IsStarted { get; set; }
    }
}
