using System;
using System.Windows.Input;

namespace Elnolin.Plugins.FaceRecognition.Controls
{
    /// <summary>
    /// The text of an AutoCompleteTextBox that the user confirmed, with the key that confirmed it.
    /// </summary>
    public class TextConfirmedEventArgs : EventArgs
    {
        public string Text { get; set; }

        public Key InputKey { get; set; }
    }
}
