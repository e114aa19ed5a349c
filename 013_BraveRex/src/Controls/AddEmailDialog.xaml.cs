/*
 * Collects an email address, then either subscribes it to the newsletter or stores it in the
 * current user's registry, and shows a consent sentence with a privacy link that depends on the UI
 * culture. The text box re-runs IsValidEmail on every edit to enable the submit button. Both Enter
 * and the button check the address again before acting. If the subscribe box is checked, the
 * address goes to Newsletter.Newsletter_AddEmail; otherwise SaveEmail writes it. In both cases
 * Result becomes true and the window closes. GetLinkUrl maps the culture's LCID to one of the
 * privacy-page constants.
 */
using Microsoft.Win32;
using BraveRex.Resources;
using System;
using System.Diagnostics;
using System.Globalization;
using System.Windows;
using System.Windows.Input;

namespace BraveRex.Controls
{
    /// <summary>
    /// AddEmailDialog.xaml 的交互逻辑
    /// </summary>
    public partial class AddEmailDialog : Window
    {
        /// <summary>
        /// This is the subkey under HKEY_CURRENT_USER that SaveEmail opens or creates to hold the
        /// Email value.
        /// </summary>
        private const string AITagRegistryKey = @"Software\Ellemex\BraveRex 2026\";
        public AddEmailDialog()
        {
            InitializeComponent();
            submitBtn.Content = Strings.IDS_SUBMIT_NOW + " >>";
            CultureInfo ci = CultureInfo.CurrentUICulture;
            // The consent sentence is split into three pieces around policies2 because word order
            // differs between languages. The English case ends on policies2. The German case puts
            // a trailing verb in policies3. Every other culture puts the whole resource message in
            // policies2 and leaves the pieces on either side empty.
            switch (ci.LCID)
            {
                case 1033:
                    policies1.Text = "Yes, I have read the ";
                    policies2.Text = "privacy policies.";
                    policies3.Text = "";
                    break;
                case 1031:
                    policies1.Text = "Ja, ich habe die ";
                    policies2.Text = "Datenschutzbestimmungen";
                    policies3.Text = " gelesen";
                    break;
                default:
                    policies1.Text = "";
                    policies2.Text = Strings.IDS_SUBSCRIBE_MESSAGE4;
                    policies3.Text = "";
                    break;
            }
        }
        /// <summary>
        /// Result stays false unless a valid address was handled through Enter or the submit
        /// button, so callers can tell a submission apart from closing the window.
        /// </summary>
        public bool Result { get; set; }
        #region Windows Store Privacy link definition
        /// <summary>
        /// These are the privacy-page targets, one per language. GetLinkUrl picks among them and
        /// falls back to the ENU entry.
        /// </summary>
        public const string WindowsStore_Privacy_CHS = @"https://www.vendor.example/enu/corp-legal/privacy.php?vlang=zhcn";
        public const string WindowsStore_Privacy_CHT = @"https://www.vendor.example/enu/corp-legal/privacy.php?vlang=tw";
        public const string WindowsStore_Privacy_NLD = @"https://www.vendor.example/enu/corp-legal/privacy.php?vlang=nl";
        public const string WindowsStore_Privacy_ENU = @"https://www.vendor.example/enu/corp-legal/privacy.php";
        public const string WindowsStore_Privacy_FRA = @"https://www.vendor.example/enu/corp-legal/privacy.php?vlang=fr";
        public const string WindowsStore_Privacy_DEU = @"https://www.vendor.example/enu/corp-legal/privacy.php?vlang=de";
        public const string WindowsStore_Privacy_ITA = @"https://www.vendor.example/enu/corp-legal/privacy.php?vlang=it";
        public const string WindowsStore_Privacy_JPN = @"https://www.vendor.example/enu/corp-legal/privacy.php?vlang=jp";
        public const string WindowsStore_Privacy_KOR = @"https://www.vendor.example/enu/corp-legal/privacy.php?vlang=kr";
        public const string WindowsStore_Privacy_PLK = @"https://www.vendor.example/enu/corp-legal/privacy.php?vlang=pl";
        public const string WindowsStore_Privacy_PTB = @"https://www.vendor.example/enu/corp-legal/privacy.php?vlang=br";
        public const string WindowsStore_Privacy_RUS = @"https://www.vendor.example/enu/corp-legal/privacy.php?vlang=ru";
        public const string WindowsStore_Privacy_ESP = @"https://www.vendor.example/enu/corp-legal/privacy.php?vlang=es";
        public const string WindowsStore_Privacy_TRK = @"https://www.vendor.example/enu/corp-legal/privacy.php?vlang=tr";
        #endregion

        /// <summary>
        /// Only ASCII letters, digits and the four characters _ - . @ are allowed. Any other
        /// character, such as an accented letter, a space or a plus sign, makes IsValidEmail reject
        /// the whole address.
        /// </summary>
        private bool IsValidChar(char ch)
        {
            if (ch >= 'a' && ch <= 'z') //a-z
                return true;
            if (ch >= 'A' && ch <= 'Z') //A-Z
                return true;
            if (ch >= '0' && ch <= '9') //0-9
                return true;
            if( ch == '_' || ch == '-' || ch == '.' || ch == '@')
                return true;

            return false;
        }
        private bool IsValidEmail(string strEmail)
        {
            if (strEmail.Length < 5)
                return false;
            char ch =strEmail[0];
            // The first character is tested outside the loop so that an address starting with '@'
            // is refused; the loop therefore starts at index 1.
            if (IsValidChar(ch) && (ch != '@'))
            {
                int countOfAt = 0; // @ count in email
                int   countOfDot = 0;
                for (int i = 1; i < strEmail.Length; i++)
                {
                    ch = strEmail[i];
                    // Dots are counted only after an '@' has been seen, so dots in the part before
                    // '@' never count toward the one-to-three limit.
                    if (IsValidChar(ch))
                    {
                        if (ch == '@') // @
                        {
                            countOfAt++;
                        }
                        else if ((countOfAt > 0) && (ch == '.'))
                            countOfDot++;
                    }
                    else
                        return false;
                }
                // After the loop, ch holds the last character, so this rejects an address ending
                // in a dot, such as ab@c.
                if (ch == '.')
                    return false;

                if ((countOfAt != 1) || (countOfDot < 1) || (countOfDot > 3))
                    return false;
                int pos1 = strEmail.IndexOf("@.");
                int pos2 = strEmail.IndexOf(".@");
                if((pos1 > 0) || (pos2 > 0))
                {
                    return false;
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// Enter runs the same steps as submitBtn_Click, whether or not the button is enabled, so a
        /// change to one path has to be repeated in the other. If the text is invalid, Enter does
        /// nothing and the dialog stays open.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (IsValidEmail(email.Text))
                {
                    // IsChecked is a nullable bool. A null (indeterminate) state counts as
                    // unchecked, so the address is saved locally rather than subscribed.
                    if (subscribeCheckbox.IsChecked != null && (bool)subscribeCheckbox.IsChecked)
                    {
                        Newsletter.Newsletter_AddEmail(email.Text);
                    }
                    else
                    {
                        SaveEmail(email.Text);
                    }
                    Result = true;
                    Close();
                }
            }
        }
        /// <summary>
        /// This runs on every edit, so the button is enabled only while the current text passes
        /// IsValidEmail.
        /// </summary>
        private void TextBox_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            if (IsValidEmail(email.Text))
            {
                submitBtn.IsEnabled = true;
            }
            else
            {
                submitBtn.IsEnabled = false;
            }
        }
        private void submitBtn_Click(object sender, RoutedEventArgs e)
        {
            if (IsValidEmail(email.Text))
            {
                if (subscribeCheckbox.IsChecked != null && (bool)subscribeCheckbox.IsChecked)
                {
                    Newsletter.Newsletter_AddEmail(email.Text);
                }
                else
                {
                    SaveEmail(email.Text);
                }
                Result = true;
                Close();
            }
        }
        /// <summary>
        /// CreateSubKey opens the key or creates it, and the using block closes it after the single
        /// string value is written. Exceptions are traced and swallowed, so the callers still set
        /// Result to true and close the dialog.
        /// </summary>
        private void SaveEmail(string email)
        {
            try
            {
                using (RegistryKey aiTagKey = Registry.CurrentUser.CreateSubKey(AITagRegistryKey))
                {
                    if (aiTagKey == null)
                        return;
                    aiTagKey.SetValue("Email", email, RegistryValueKind.String);
                }
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }
        }

        /// <summary>
        /// The privacy page opens only when BraveRexHelper.CanOpenWebLink allows it; otherwise the
        /// click does nothing.
        /// </summary>
        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            if (BraveRexHelper.CanOpenWebLink)
            {
                Process.Start(GetLinkUrl(CultureInfo.CurrentUICulture));
            }
        }

        /// <summary>
        /// A null culture falls back to LCID 1033, which gives the ENU address, the same one used
        /// for any LCID not listed. Both 2070 and 1046 map to the PTB address.
        /// </summary>
        public string GetLinkUrl(CultureInfo culture)
        {
            string strurl = WindowsStore_Privacy_ENU;
            var currentCulture = culture != null ? culture : new CultureInfo(1033);
            switch (currentCulture.LCID)
            {
                case 2052:
                    strurl = WindowsStore_Privacy_CHS;
                    break;
                case 1028:
                    strurl = WindowsStore_Privacy_CHT;
                    break;
                case 1043:
                    strurl = WindowsStore_Privacy_NLD;
                    break;
                case 1033:
                    strurl = WindowsStore_Privacy_ENU;
                    break;
                case 1036:
                    strurl = WindowsStore_Privacy_FRA;
                    break;
                case 1031:
                    strurl = WindowsStore_Privacy_DEU;
                    break;
                case 1040:
                    strurl = WindowsStore_Privacy_ITA;
                    break;
                case 1041:
                    strurl = WindowsStore_Privacy_JPN;
                    break;
                case 1042:
                    strurl = WindowsStore_Privacy_KOR;
                    break;
                case 1045:
                    strurl = WindowsStore_Privacy_PLK;
                    break;
                case 2070:
                    strurl = WindowsStore_Privacy_PTB;
                    break;
                case 1046:
                    strurl = WindowsStore_Privacy_PTB;
                    break;
                case 1049:
                    strurl = WindowsStore_Privacy_RUS;
                    break;
                case 3082:
                    strurl = WindowsStore_Privacy_ESP;
                    break;
                case 1055:
                    strurl = WindowsStore_Privacy_TRK;
                    break;
                default:
                    strurl = WindowsStore_Privacy_ENU;
                    break;
            }
            return strurl;
        }
    }
}
