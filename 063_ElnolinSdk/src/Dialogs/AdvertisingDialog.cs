using Ellemex.Framework.UXLibrary.Controls;

namespace Elnolin.Sdk.Dialogs
{
    /// <summary>
    /// The SDK's advertising dialog. Its Text and CustomContent properties are registered on
    /// MediaInfoDialog (MediaInfoDialog.TextProperty, MediaInfoDialog.CustomContentProperty) with this
    /// type as their owner; nothing in the SDK opens it.
    /// </summary>
    public class AdvertisingDialog : ToolWindow
    {
    }
}
