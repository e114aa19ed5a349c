using System;
using System.ComponentModel;

namespace CalmeVan.Account
{
    /// <summary>
    /// Class AccountInformation.
    /// </summary>
    /// <seealso cref="System.ComponentModel.INotifyPropertyChanged" />
    [Serializable]
    public class AccountInformation : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets or sets the user point.
        /// </summary>
        /// <value>
        /// The user point.
        /// </value>
        public int UserPoint
        {
            // Raises PropertyChanged on every set, even when the value is unchanged.
            get => _userPoint;
            set
            {
                _userPoint = value;
                OnPropertyChanged(nameof(UserPoint));
            }
        }
        /// <summary>
        /// Gets or sets the account.
        /// </summary>
        /// <value>
        /// The account.
        /// </value>
        public string Account { get; set; }
        /// <summary>
        /// Gets or sets the avatar.
        /// </summary>
        /// <value>
        /// The avatar.
        /// </value>
        public string Avatar { get; set; }
        /// <summary>
        /// Gets or sets the name of the nick.
        /// </summary>
        /// <value>
        /// The name of the nick.
        /// </value>
        public string NickName { get; set; }
        /// <summary>
        /// The token
        /// </summary>
        private AccountToken _token;
        /// <summary>
        /// Gets or sets the token.
        /// </summary>
        /// <value>
        /// The token.
        /// </value>
        public AccountToken Token
        {
            // Can be null when a caller assigns null; DeepClone handles that case.
            get
            {
                return _token;
            }
            set
            {
                _token = value;
                OnPropertyChanged(nameof(Token));
            }
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="AccountInformation"/> class.
        /// </summary>
        public AccountInformation()
        {
            // Starts with an empty token so providers can write AccessToken and RefreshToken
            // without a null check.
            Token = new AccountToken();
        }

        /// <summary>
        /// Creates a deep copy of this instance.
        /// </summary>
        /// <returns>AccountInformation.</returns>
        public object DeepClone()
        {
            // Copies the token into a new instance so changes to the clone's tokens do not reach
            // this instance; strings are immutable and can be shared.
            AccountInformation clone = new AccountInformation
            {
                UserPoint = this.UserPoint,
                Account = this.Account,
                Avatar = this.Avatar,
                NickName = this.NickName,
                Token = this.Token == null ? null : new AccountToken { AccessToken = this.Token.AccessToken, RefreshToken = this.Token.RefreshToken }
            };
            return clone;
        }

        /// <summary>
        /// The user point
        /// </summary>
        private int _userPoint;

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called when [property changed].
        /// </summary>
        /// <param name="properties">The properties.</param>
        protected void OnPropertyChanged(params string[] properties)
        {
            // Copies the handler first so an unsubscribe on another thread between the check and
            // the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                // One event is raised per name, in the order given; an empty list raises nothing.
                foreach (string propertyName in properties)
                {
                    handler(this, new PropertyChangedEventArgs(propertyName));
                }
            }
        }
    }
}
