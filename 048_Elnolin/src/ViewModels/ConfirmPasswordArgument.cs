/*
 * Abstract base for a titled argument whose Action subclasses define.
 */
using System;

namespace Elnolin.ViewModels
{
    public abstract class ConfirmPasswordArgument
    {
        public string Title { get; set; }
        public abstract void Action(IAccountRegistrationPageManager pageManager, string oldPassword, string credentialToken);
    }
}
