/*
 * Code-behind for editing tags. Two text-confirmed handlers, one renaming an existing tag and one
 * adding new tags, pass the typed value to the IImageVideoTags view model held in DataContext.
 * They do so only when IsValidName accepts the value. A rejected name is dropped after a trace
 * warning, and this code shows the user no message.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using Elnolin.Sdk.Interfaces;

namespace Elnolin.Sdk.Controls
{
    public partial class TagManagerControl : UserControl
    {
        public TagManagerControl()
        {
            this.InitializeComponent();
        }

        // Editable Properties
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Used in functions referenced by XAML only.")]
        private IImageVideoTags ViewModel => (IImageVideoTags)DataContext;

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Used in XAML.")]
        private void editBox_TextConfirmed(object sender, TextConfirmedEventArgs e)
        {
            if (IsValidName(e.NewValue))
            {
                // Receives both the old and the new text, so the view model is told which tag the
                // new name replaces.
                ViewModel.RenameTagItem(e.OldValue, e.NewValue);
            }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Used in XAML.")]
        private void AddTag_TextConfirmed(object sender, TextConfirmedEventArgs e)
        {
            if (IsValidName(e.NewValue))
            {
                ViewModel.ApplyNewTags(e.NewValue);
            }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Used in functions referenced by XAML only.")]
        private static bool IsValidName(string name)
        {
            // Only length is checked. Null and empty names pass, while 256 characters or more
            // fail, so 255 is the longest name accepted.
            if (name != null && name.Length >= 256)
            {
                Trace.TraceWarning("Tag name too long, more than 256 characters");
                return false;
            }

            return true;
        }
    }
}
