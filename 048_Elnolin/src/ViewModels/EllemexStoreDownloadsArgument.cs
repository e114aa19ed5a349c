/*
 * Closes the current account page dialog and opens the store downloads dialog with the credential
 * token once the password is confirmed; the old password argument is not used.
 */
using System;
using System.Windows.Forms;
using Ellemex.Library;
using EllemexWebEngine.NET.Web;
using Elnolin.Dialogs;
using Localized = Elnolin.Resources.Strings;

namespace Elnolin.ViewModels
{
    public sealed class EllemexStoreDownloadsArgument : ConfirmPasswordArgument
    {
        public override void Action(IAccountRegistrationPageManager pageManager, string oldPassword, string credentialToken)
        {
            // A null page manager throws before either dialog is touched.
            if (pageManager == null)
            {
                throw new ArgumentNullException("pageManager");
            }

            pageManager.HideDialog();
            EllemexStoreDownloadsDialog.ShowEllemexStoreDownloads(credentialToken);
        }
    }
}
