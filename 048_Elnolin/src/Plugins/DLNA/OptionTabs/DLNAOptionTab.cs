using Elnolin.Sdk.ViewModels;

namespace Elnolin.Plugins.DLNA.OptionTabs
{
    /// <summary>
    /// The DLNA plug-in's page of the options dialog, which the play-to button opens by its type. The
    /// plug-in body (DLNA.dll) is not in the first commit, so nothing exports the page and the dialog
    /// opens on its first page.
    /// </summary>
    public class DLNAOptionTab : OptionTab
    {
    }
}
