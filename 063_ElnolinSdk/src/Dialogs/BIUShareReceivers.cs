using System.Windows.Controls;

namespace Elnolin.Sdk.Dialogs
{
    /// <summary>
    /// The receivers of a share in the share dialog: the e-mail addresses entered so far (its items,
    /// bound to the share's Receivers); it takes the keyboard focus when the dialog opens.
    /// </summary>
    public class BIUShareReceivers : ItemsControl
    {
        public BIUShareReceivers()
        {
            Focusable = true;
        }
    }
}
