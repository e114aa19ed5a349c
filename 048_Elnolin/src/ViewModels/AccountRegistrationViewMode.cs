/*
 * String constants that name the account registration views, split into two groups by their
 * AccountCreation and AccountSettings prefixes; as strings they fit the mode parameter of
 * IAccountRegistrationPageManager.
 */
namespace Elnolin.ViewModels {
	public static class AccountRegistrationViewMode {
		public const string AccountCreationBasics = "AccountCreation.Basics";
		public const string AccountCreationRegisteredEmail = "AccountCreation.RegisteredEmail";
		public const string AccountCreationUpdate = "AccountCreation.Update";
		public const string AccountCreationTemporaryPassword = "AccountCreation.TemporaryPassword";
		public const string AccountCreationSetPassword = "AccountCreation.SetPassword";

		public const string AccountSettingsSummary = "AccountSettings.Summary";
		public const string AccountSettingsConfirmPassword = "AccountSettings.ConfirmPassword";
		public const string AccountSettingsBasics = "AccountSettings.Basics";
	}
}
