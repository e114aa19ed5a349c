using SelleVan.Common;

namespace SelleVan
{
    /// <summary>
    /// Published by App.ChangeTheme before the theme dictionaries are swapped.
    /// </summary>
    public class SkinChangedEvent : CompositeWpfEvent<SkinChangedEventArgs> { }
}
