/*
 * Carries the view mode to open after password confirmation. Its action requires a page manager
 * and switches it to NextViewMode, passing the old password along.
 */
using System;

namespace Elnolin.ViewModels
{
    public sealed class AccountSettingsArgument : ConfirmPasswordArgument
    {
        public string NextViewMode { get; set; }

        public override void Action(IAccountRegistrationPageManager pageManager, string oldPassword, string credentialToken)
        {
            if (pageManager == null)
            {
                throw new ArgumentNullException(nameof(pageManager));
            }

            // Only NextViewMode and oldPassword are passed on, together with two false flags.
            pageManager.SwitchTo(NextViewMode, oldPassword, false, false);
        }
    }    
}
