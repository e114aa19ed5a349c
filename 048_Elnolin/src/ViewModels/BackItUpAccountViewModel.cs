/*
 * Backs an account registration form with five validated text fields plus a country and a language
 * choice. LoadCountriesAndLanguages resets the form and fetches both lists through CallManager
 * when they are not yet loaded. The list setters then preselect the entry matching the current
 * region or UI culture. CreateAccountCommand stays disabled until both lists hold items and
 * CanClose is true. It validates locally, sends a registration call and, on HTTP 200, starts
 * CallManager with the new credentials. CanClose is shared state: the command clears it while a
 * registration is pending, and a failed call or CallManager's Revoked event sets it again.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using Ellemex.Library.Extensions;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.Helper.BackItUp;
using Elnolin.Sdk.Properties;
using Elnolin.Sdk.Resources;
using Elnolin.Sdk.ViewModels;
using Elnolin.Services;

namespace Elnolin.ViewModels
{
    [ExportViewModel("ViewModel.BackItUpAccountViewModel")]
    public class BackItUpAccountViewModel : ViewModelBase
    {
        #region Variables
        /// <summary>
        /// Key/display pairs filled from the cloud calls; null until a fetch succeeds. Keys may be
        /// empty, so default selection skips empty keys.
        /// </summary>
        private IList<KeyValuePair<string, string>> countries = null;
        private IList<KeyValuePair<string, string>> languages = null;
        private readonly ValidationString firstName = new NameValidationString(Elnolin.Resources.Strings.IDS_ACCOUNT_ERROR_FIRST_NAME_EMPTY, Elnolin.Resources.Strings.IDS_ACCOUNT_ERROR_NAME_WORNG_FORMAT);
        private readonly ValidationString lastName = new NameValidationString(Elnolin.Resources.Strings.IDS_ACCOUNT_ERROR_LAST_NAME_EMPTY, Elnolin.Resources.Strings.IDS_ACCOUNT_ERROR_NAME_WORNG_FORMAT);
        private readonly ValidationString email = new EmailValidatorString(Strings.IDS_ACCOUNT_ERROR_EMAIL_EMPTY, Strings.IDS_ACCOUNT_ERROR_EMAIL_WORNG_FORMAT);
        private readonly ValidationString password = new PasswordValidatorString(Elnolin.Resources.Strings.IDS_ACCOUNT_ERROR_PASSWORD_EMPTY_REGISTRATION, Strings.IDS_ACCOUNT_ERROR_PASSWORD_TOO_SHORT, Strings.IDS_ACCOUNT_ERROR_PASSWORD_INVALID_CHARACTERS);
        /// <summary>
        /// Not readonly because the constructor builds it around the password field, so it checks
        /// its content against that field.
        /// </summary>
        private ValidationString confirmPassword = null;
        private string country;
        private string language;
        private bool hasGeneralError = false;
        private string generalError;
        #endregion
        #region Properties
        /// <summary>
        /// True while no registration request is pending; CreateAccountCommand can only execute
        /// while it is true.
        /// </summary>
        public bool CanClose
        {
            get; set;
        }

        public IList<KeyValuePair<string, string>> Countries
        {
            get
            {
                return this.countries;
            }
            // Besides storing the list, picks a default Country: the first key equal to the
            // current region name ignoring case (region "US" matches key "us"), else the first
            // non-empty key. If every key is empty, FirstOrDefault yields a default pair and
            // Country becomes null.
            private set
            {
                if (this.countries != value)
                {
                    this.countries = value;
                    this.ReportPropertyChanged("Countries");

                    var results = this.countries.Where(pair => !string.IsNullOrEmpty(pair.Key) && pair.Key.Equals(RegionInfo.CurrentRegion.Name, System.StringComparison.OrdinalIgnoreCase));
                    if (!results.IsNullOrEmpty())
                    {
                        this.Country = results.First().Key;
                    }
                    else
                    {
                        this.Country = this.countries.FirstOrDefault(pair => !string.IsNullOrEmpty(pair.Key)).Key;
                    }
                }
            }
        }

        public IList<KeyValuePair<string, string>> Languages
        {
            get
            {
                return this.languages;
            }
            private set
            {
                if (this.languages != value)
                {
                    this.languages = value;
                    this.ReportPropertyChanged("Languages");

                    // The UI culture name has '-' replaced by '_', so culture "en-US" matches a
                    // key "en_US" ignoring case. Otherwise the first non-empty key is taken, as
                    // for countries.
                    var results = this.languages.Where(pair => !string.IsNullOrEmpty(pair.Key) && pair.Key.Equals(CultureInfo.CurrentUICulture.Name.Replace('-', '_'), System.StringComparison.OrdinalIgnoreCase));
                    if (!results.IsNullOrEmpty())
                    {
                        this.Language = results.First().Key;
                    }
                    else
                    {
                        this.Language = this.languages.FirstOrDefault(pair => !string.IsNullOrEmpty(pair.Key)).Key;
                    }
                }
            }
        }

        /// <summary>
        /// The validation objects themselves never change; views read and write text through their
        /// Content.
        /// </summary>
        public ValidationString FirstName
        {
            get
            {
                return this.firstName;
            }
        }

        public ValidationString LastName
        {
            get
            {
                return this.lastName;
            }
        }

        public ValidationString Email
        {
            get
            {
                return this.email;
            }
        }

        public ValidationString Password
        {
            get
            {
                return this.password;
            }
        }

        public ValidationString ConfirmPassword
        {
            get
            {
                return this.confirmPassword;
            }
        }

        /// <summary>
        /// Raises a change only when the value differs, so reassigning the same key is silent.
        /// </summary>
        public string Country
        {
            get
            {
                return this.country;
            }
            set
            {
                if (this.country != value)
                {
                    this.country = value;
                    this.ReportPropertyChanged("Country");
                }
            }
        }

        public string Language
        {
            get
            {
                return this.language;
            }
            set
            {
                if (this.language != value)
                {
                    this.language = value;
                    this.ReportPropertyChanged("Language");
                }
            }
        }

        public bool HasGeneralError
        {
            get
            {
                return this.hasGeneralError;
            }
            set
            {
                if (this.hasGeneralError != value)
                {
                    this.hasGeneralError = value;
                    this.ReportPropertyChanged("HasGeneralError");
                }
            }
        }

        public string GeneralError
        {
            get
            {
                return this.generalError;
            }
            set
            {
                if (this.generalError != value)
                {
                    this.generalError = value;
                    this.ReportPropertyChanged("GeneralError");
                }
            }
        }
        #endregion
        #region Constructors

        /// <summary>
        /// CanClose starts true so the form can close before any registration is sent.
        /// </summary>
        public BackItUpAccountViewModel()
        {
            this.CanClose = true;
            CallManager.Instance.Revoked += this.CallManager_Revoked;

            this.confirmPassword = new MatchValidatorString(this.password, Elnolin.Resources.Strings.IDS_ACCOUNT_ERROR_CONFIRM_PASSWORD_EMPTY_REGISTRATRION, Elnolin.Resources.Strings.IDS_ACCOUNT_ERROR_PASSWORD_NOT_MATCH);
        }

        /// <summary>
        /// Revoked is raised by CallManager; the form becomes closable again whatever state the
        /// registration was in.
        /// </summary>
        private void CallManager_Revoked(object sender, System.EventArgs e)
        {
            this.CanClose = true;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// The callback may run off the UI thread, so the result is applied through the dispatcher.
        /// Success is either the HTTP 200 code cast to CallResult or CallResult.Success. Requery is
        /// forced so CreateAccountCommand notices the list is now filled. Any other call type is
        /// ignored.
        /// </summary>
        private void OnCountriesGot(CloudCall call)
        {
            var gvCall = call as GetCountriesCall;
            if (gvCall != null)
            {
                Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    if ((call.Result == (CallResult)HttpStatusCode.OK)
                      || call.Result == CallResult.Success)
                    {
                        this.Countries = gvCall.Countries;
                        CommandManager.InvalidateRequerySuggested();
                    }
                    else
                    {
                        // A failed fetch leaves the list empty, which keeps CreateAccountCommand
                        // disabled.
                        this.GeneralError = Strings.IDS_ACCOUNT_ERROR_INVALID_CONNECTION;
                        this.HasGeneralError = true;
                    }
                }));
            }
        }

        /// <summary>
        /// Same flow as OnCountriesGot, applied to the language list.
        /// </summary>
        private void OnLanguagesGot(CloudCall call)
        {
            var gvCall = call as GetLanguagesCall;
            if (gvCall != null)
            {
                Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    if ((call.Result == (CallResult)HttpStatusCode.OK)
                      || call.Result == CallResult.Success)
                    {
                        this.Languages = gvCall.Languages;
                        CommandManager.InvalidateRequerySuggested();
                    }
                    else
                    {
                        this.GeneralError = Strings.IDS_ACCOUNT_ERROR_INVALID_CONNECTION;
                        this.HasGeneralError = true;
                    }
                }));
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Fetches a list only when it is still null or empty. Otherwise it reapplies the same
        /// default selection the setter uses, so reopening the form resets the choice. All fields
        /// are then emptied and AcceptChange is called on each.
        /// </summary>
        public void LoadCountriesAndLanguages()
        {
            if (countries.IsNullOrEmpty())
            {
                var call = new GetCountriesCall();
                call.Callback = this.OnCountriesGot;
                CallManager.Instance.RequestCall(call, true);
            }
            else
            {
                var results = this.countries.Where(pair => !string.IsNullOrEmpty(pair.Key) && pair.Key.Equals(RegionInfo.CurrentRegion.Name,System.StringComparison.OrdinalIgnoreCase));
                if (!results.IsNullOrEmpty())
                {
                    this.Country = results.First().Key;
                }
                else
                {
                    this.Country = this.countries.FirstOrDefault(pair => !string.IsNullOrEmpty(pair.Key)).Key;
                }
            }

            if (languages.IsNullOrEmpty())
            {
                var call = new GetLanguagesCall();
                call.Callback = this.OnLanguagesGot;
                CallManager.Instance.RequestCall(call, true);
            }
            else
            {
                var results = this.languages.Where(pair => !string.IsNullOrEmpty(pair.Key) && pair.Key.Equals(CultureInfo.CurrentUICulture.Name.Replace('-', '_'), System.StringComparison.OrdinalIgnoreCase));
                if (!results.IsNullOrEmpty())
                {
                    this.Language = results.First().Key;
                }
                else
                {
                    this.Language = this.languages.FirstOrDefault(pair => !string.IsNullOrEmpty(pair.Key)).Key;
                }
            }

            // Clears any connection error left from an earlier attempt. A fetch that fails
            // afterward sets the error again, because its callback runs later on the dispatcher.
            this.GeneralError = string.Empty;
            this.HasGeneralError = false;

            this.Email.Content = string.Empty;
            this.Email.AcceptChange();
            this.FirstName.Content = string.Empty;
            this.FirstName.AcceptChange();
            this.LastName.Content = string.Empty;
            this.LastName.AcceptChange();
            this.Password.Content = string.Empty;
            this.Password.AcceptChange();
            this.ConfirmPassword.Content = string.Empty;
            this.ConfirmPassword.AcceptChange();
        }
        #endregion

        /// <summary>
        /// Returns the key of the first match at or after startIndex, wrapping to the first match
        /// before it, or string.Empty if nothing matches. By key the match is whole-key equality;
        /// by value the value must start with key. Both ignore case. Example by value, key "au",
        /// values Austria, Belgium, Australia: startIndex 1 returns Australia's key, startIndex 3
        /// wraps to Austria's.
        /// </summary>
        public string Search(IList<KeyValuePair<string, string>> items, string key, int startIndex, bool isSearchingByValue)
        {
            bool searchFromBeginning = false;
            bool isFound = false;
            int index = -1;

            int i = 0;
            foreach(KeyValuePair<string, string> pair in items)
            {
                // From startIndex onward isFound is reset on every item, so each item is tested.
                // Before it, only the first match is kept because isFound stays true.
                if(i >= startIndex)
                {
                    searchFromBeginning = true;
                    isFound = false;
                }

                if (!isFound || index < 0)
                {
                    if ((!isSearchingByValue && pair.Key.Equals(key, System.StringComparison.OrdinalIgnoreCase)) 
                        || (isSearchingByValue && pair.Value.IndexOf(key, System.StringComparison.OrdinalIgnoreCase) == 0))
                    {
                        index = i;
                        isFound = true;

                        // Stops at the first match at or after startIndex. An earlier match is
                        // only kept as the wrap-around result.
                        if (searchFromBeginning)
                        {
                            break;
                        }
                    }
                }

                ++i;
            }

            if(index >= 0)
            {
                return items[index].Key;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// All five validators run without short-circuiting, so every field shows its own error at
        /// once. Returns true only if none of them reports an error.
        /// </summary>
        private bool ValidateLocally()
        {
            this.GeneralError = string.Empty;
            this.HasGeneralError = false;

            this.FirstName.Validate(true);
            this.LastName.Validate(true);
            this.Email.Validate(true);
            this.Password.Validate(true);
            this.ConfirmPassword.Validate(true);

            return !this.FirstName.HasError && !this.LastName.HasError && !this.Email.HasError
                && !this.Password.HasError && !this.ConfirmPassword.HasError;
        }

        /// <summary>
        /// Gives all five fields the same state, such as Busy while the request runs, then
        /// Successed or Failed.
        /// </summary>
        private void SetValidationState(ValidationState validationState)
        {
            this.FirstName.ValidationState = validationState;
            this.LastName.ValidationState = validationState;
            this.Email.ValidationState = validationState;
            this.Password.ValidationState = validationState;
            this.ConfirmPassword.ValidationState = validationState;
        }

        /// <summary>
        /// A new command is built on every read. Its CanExecute depends on CanClose and both lists,
        /// which is why other methods call InvalidateRequerySuggested.
        /// </summary>
        public ICommand CreateAccountCommand
        {
            get
            {
                return new Ellemex.Library.GenericCommand()
                {
                    CanExecuteCallback = (a) => { return this.CanClose && !this.countries.IsNullOrEmpty() && !this.languages.IsNullOrEmpty(); },
                    ExecuteCallback = (a) =>
                    {
                        if (this.ValidateLocally())
                        {
                            // Blocks closing and a second submission until the callback reports a
                            // result.
                            this.CanClose = false;
                            this.SetValidationState(ValidationState.Busy);

                            var registerCall = new RegisterUerCall(email.Content, password.Content, firstName.Content, lastName.Content, this.Country, this.Language);
                            registerCall.Callback = (call) =>
                            {
                                // Only HTTP 200 counts as success here; CallResult.Success is not
                                // checked, unlike the list fetches. CanClose is not reset on this
                                // path.
                                if (call.Result == (CallResult)HttpStatusCode.OK) //200
                                {
                                    this.SetValidationState(ValidationState.Successed);
                                    string clientName = null;
                                    // A failed host-name lookup is swallowed. An empty result also
                                    // falls back to the client name from CommonSettings.
                                    try
                                    {
                                        clientName = Dns.GetHostName();
                                    }
                                    catch (System.Exception)
                                    {
                                    }

                                    if (string.IsNullOrEmpty(clientName))
                                    {
                                        clientName = CommonSettings.Instance.BIUClientName;
                                    }

                                    // Starts CallManager with the credentials just registered and
                                    // this client name.
                                    CallManager.Instance.Start(clientName, email.Content, password.Content, null);
                                }
                                else
                                {
                                    // 403 is treated as an already-registered email and shown on
                                    // the email field. Codes other than 403 and NetworkError only
                                    // set the Failed state.
                                    if (call.Result == (CallResult)HttpStatusCode.Forbidden) //403
                                    {
                                        this.email.SetError(Elnolin.Resources.Strings.IDS_ACCOUNT_ERROR_EMAIL_DUPLICATED);
                                    }
                                    else if (call.Result == CallResult.NetworkError) //1000
                                    {
                                        this.GeneralError = Strings.IDS_ACCOUNT_ERROR_INVALID_CONNECTION;
                                        this.HasGeneralError = true;
                                    }

                                    // Every failure path marks the fields Failed, makes the form
                                    // closable again and forces a requery so the command
                                    // re-enables.
                                    this.SetValidationState(ValidationState.Failed);
                                    this.CanClose = true;
                                    CommandManager.InvalidateRequerySuggested();
                                }
                            };
                            CallManager.Instance.RequestCall(registerCall, true);
                        }
                    }
                };
            }
        }
    }
}
