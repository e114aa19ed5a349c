/*
 * Holds the system preference monitor created at startup so the exit hook can dispose it.
 */
using Ellemex.Framework.Toolkit;

namespace Ellemex.Framework.Wpf.UI
{
    static class GlobalObjects
    {
        internal static SystemPrefsChange HighContrastModeRecognition { get; set; }
    }
}
