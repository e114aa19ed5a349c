using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Ellemex.Framework.UXLibrary.Skins
{
    /// <summary>
    /// The skins of the default controls, the active one, and the system display state (high
    /// contrast) the skins follow. No skin ships with the framework, so the list starts empty.
    /// </summary>
    public static class Skinning
    {
        private static readonly List<Skin> availableSkins = new List<Skin>();

        public static IEnumerable<Skin> AvailableSkins
        {
            get { return new ReadOnlyCollection<Skin>(availableSkins); }
        }

        public static Skin ActiveSkin { get; set; }

        public static bool IsHighContrast { get; private set; }

        public static void HighContrastChanged(bool highContrastEnabled)
        {
            IsHighContrast = highContrastEnabled;
        }

        public static void SystemColorsChanged()
        {
            Toolkit.Logger.Debug("System colors changed");
        }
    }
}
