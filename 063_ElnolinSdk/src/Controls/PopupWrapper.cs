using System.Windows.Controls.Primitives;

namespace Elnolin.Sdk.Controls
{
    /// <summary>
    /// The popup of the SDK's controls (the suggestion list of <see cref="AutoMatchedTextBox"/>),
    /// placed at its PlacementTarget; the owner opens and closes it.
    /// </summary>
    public class PopupWrapper : Popup
    {
    }
}
