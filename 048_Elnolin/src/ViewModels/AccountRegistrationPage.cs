using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// A page of the account registration dialog (IAccountRegistrationPageManager.CurrentPage): its title and its two
    /// buttons, which each page shows, captions and gives commands as it needs.
    /// </summary>
    public abstract class AccountRegistrationPage : ViewModelBase
    {
        protected AccountRegistrationPage()
        {
            PriorOneButton = new AccountRegistrationButton();
            PriorTwoButton = new AccountRegistrationButton();
        }

        public abstract string Title { get; }

        /// <summary>
        /// The page's first button (hidden until the page shows it).
        /// </summary>
        public AccountRegistrationButton PriorOneButton { get; private set; }

        /// <summary>
        /// The page's second button (hidden until the page shows it).
        /// </summary>
        public AccountRegistrationButton PriorTwoButton { get; private set; }
    }
}
