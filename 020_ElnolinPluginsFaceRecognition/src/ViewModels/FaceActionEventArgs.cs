using System;

namespace Elnolin.Plugins.FaceRecognition.ViewModels
{
    /// <summary>
    /// What the user did with a face item (the sender).
    /// </summary>
    public class FaceActionEventArgs : EventArgs
    {
        public FaceActionEventArgs(FaceAction action)
        {
            Action = action;
        }

        public FaceAction Action { get; private set; }
    }
}
