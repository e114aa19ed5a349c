using System;
using SelleVan.Common;

namespace SelleVan.EditingUI
{
    /// <summary>
    /// Opens the movie (title) wizard, the host's dialog, over the movie being edited. It applies the
    /// theme in EditingSolution.ConfigurationThemeGuid.
    /// </summary>
    public static class MovieWizardHelper
    {
        public static void DiaplayMovieWizard(bool applyTheme)
        {
            AMCMethods.DialogHandler(AMCDialogId.TitleWizardDialog, new IntPtr(applyTheme ? 1 : 0), IntPtr.Zero);
        }
    }
}
