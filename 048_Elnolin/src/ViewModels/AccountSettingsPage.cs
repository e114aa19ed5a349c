/*
 * Base class for account-settings pages. It reports the settings title, and its constructor shows
 * the inherited first and second buttons, captioned OK and Cancel from the localized strings.
 */
using Elnolin.Resources;

namespace Elnolin.ViewModels
{
    public abstract class AccountSettingsPage : AccountRegistrationPage
    {
        #region Overrides
        public override string Title
        {
            get
            {
                return Elnolin.Resources.Strings.IDS_ACCOUNT_REGISTRATION_TITLE_SETTINGS;
            }
        }
        #endregion

        #region Constructor
        protected AccountSettingsPage()
            : base()
        {
            PriorOneButton.IsVisible = true;
            PriorOneButton.Caption = Strings.IDS_ACCOUNT_REGISTRATION_OK;
            
            PriorTwoButton.IsVisible = true;
            PriorTwoButton.Caption = Strings.IDS_ACCOUNT_REGISTRATION_CANCEL;
        }
        #endregion
    }
}
