/*
 * Lists store and hardware channels, each tagged with a System.ComponentModel.Description text
 * that code can read through reflection as a display label. Members take the default values 0 to 6
 * in declaration order, so inserting a member renumbers those after it.
 */
namespace DorleRex
{
    public enum EllemexStores
    {
        #region Constant members

        [System.ComponentModel.Description("Ellemex on the App Store")]
        AppStore,

        [System.ComponentModel.Description("Ellemex on the Mac App Store")]
        MacAppStore,

        [System.ComponentModel.Description("Ellemex on Google Play")]
        GooglePlay,

        [System.ComponentModel.Description("Ellemex on Microsoft Store")]
        MicrosoftStore,

        [System.ComponentModel.Description("Ellemex on Amazon")]
        Amazon,

        [System.ComponentModel.Description("Ellemex on Steam")]
        Steam,

        [System.ComponentModel.Description("Ellemex Hardware")]
        Hardware

        #endregion

    }
}
