/*
 * Store and hardware channels, labelled through the standard Description attribute with literal
 * English strings rather than the localization keys that the other enums use.
 */
using System.ComponentModel;

namespace Elnolin.ViewModels
{
    public enum EllemexStores
    {
        [Description("Ellemex on the App Store")]
        AppStore,
        [Description("Ellemex on the Mac App Store")]
        MacAppStore,
        [Description("Ellemex on Google Play")]
        GooglePlay,
        [Description("Ellemex on Microsoft Store")]
        MicrosoftStore,
        [Description("Ellemex on Amazon")]
        Amazon,
        [Description("Ellemex on Steam")]
        Steam,
        [Description("Ellemex Hardware")]
        Hardware
    }
}
