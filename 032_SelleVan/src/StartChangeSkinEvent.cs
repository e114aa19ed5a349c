using SelleVan.Common;

namespace SelleVan
{
    /// <summary>
    /// Asks the main window to switch between the light and dark skin (it saves the choice and
    /// changes the theme).
    /// </summary>
    public class StartChangeSkinEvent : CompositeWpfEvent<StartChangeSkinEventArgs> { }
}
