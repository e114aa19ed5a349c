using System;

namespace BUI
{
    /// <summary>
    /// A window as the dialog callers see it: shown modally, closed, and watched for closing.
    /// </summary>
    public interface IWindow
    {
        void Close();

        event EventHandler Closed;

        bool? ShowDialog();
    }
}
