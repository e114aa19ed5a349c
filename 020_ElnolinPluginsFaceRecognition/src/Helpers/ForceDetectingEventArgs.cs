/*
 * Event data pairing a photo key with a ForceDetectingState value.
 */
using System;

namespace Elnolin.Plugins.FaceRecognition.Helpers
{
    public class ForceDetectingEventArgs : EventArgs
    {
        public long PhotoKey { get; set; }
        public ForceDetectingState State { get; set; }
    }
}
