/*
 * Shows a warning window whose message, link and buttons depend on the WarningType and, for
 * unsupported video, on the editing error code. The constructor fills the visibility properties
 * and the message. The link opens a store or support page through GetExtension. Each button closes
 * the window with a DialogResult that OnClosing defaults to false. OK, Convert and Continue all
 * return true, and the constructor leaves only one of them visible for any type.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using MotionTracker.EditingUI;
using MotionTracker.MTResources;
using SelleVan.Common;
using MFEditing;
using CommonUI.Controls;
using System.ComponentModel;
using System.Diagnostics;

namespace MotionTracker.EditingUI
{
    /// <summary>
    /// Interaction logic for WarningDialog.xaml
    /// </summary>
    public partial class WarningDialog : ShellDialogWindow
    {
        /// <summary>
        /// Kept for GetExtension, which picks the support page by type.
        /// </summary>
        private WarningType _type;
        public Visibility NeedExtension { get; set; }
        public Visibility ConvertBtnVisibility { get; set; }
        public Visibility ContinueBtnVisibility { get; set; }
        public Visibility OKBtnVisibility { get; set; }
        public Visibility CancelBtnVisibility { get; set; }
        /// <summary>
        /// Store product id opened by the link; for the out-of-memory warning it instead holds a
        /// marker value that GetExtension checks.
        /// </summary>
        private string _extensionID = "";
        private string _errorMsg = "";

        public string ErrorMessage
        {
            get { return _errorMsg; }
            set
            {
                if (value != _errorMsg)
                {
                    _errorMsg = value;
                }
            }
        }
        public string ExtensionUri { get; set; }

        public WarningDialog(WarningType type, MFEditingErrorCode errCode = MFEditingErrorCode.MFEditingError_NoError)
        {
            this.InitializeComponent();
            this.DataContext = this;
            _type = type;
            if (Application.Current.MainWindow != this)
                this.Owner = Application.Current.MainWindow;
            // OKBtnVisibility is not set here, so it keeps the default Visible unless a branch
            // below collapses it.
            NeedExtension = Visibility.Visible;
            ConvertBtnVisibility = Visibility.Collapsed;
            ContinueBtnVisibility = Visibility.Collapsed;
            CancelBtnVisibility = Visibility.Collapsed;
            
            // IllegalVideoWarning keeps OK at its default and Cancel collapsed, so OK is its only
            // button.
            if (type == WarningType.IllegalVideoWarning)
            {
                _errorMsg = Strings.GetString("idsFileFormatNotSupported");
                ExtensionUri = Strings.GetString("idsInstallVideoExtension");
                // Each known codec error sets the store product id for the link and passes the
                // codec name to string.Format as the template's first argument; a DRM-protected
                // file or an unknown error replaces the message and hides the link.
                switch (errCode)
                {
                    case MFEditingErrorCode.MFEditingError_AV1NotSupported:
                        this._extensionID = "9MVZQVXJBQ9V";
                        ExtensionUri = string.Format(ExtensionUri, "AV1");
                        break;
                    case MFEditingErrorCode.MFEditingError_VP9NotSupported:
                        this._extensionID = "9N4D0MSMP0PT";
                        ExtensionUri = string.Format(ExtensionUri, "VP9");
                        break;
                    case MFEditingErrorCode.MFEditingError_HEVCNotSupported:
                        this._extensionID = "9NMZLZ57R3T7";
                        ExtensionUri = string.Format(ExtensionUri, "HEVC");
                        break;
                    case MFEditingErrorCode.MFEditingError_DolbyDigitalNotSupported:
                        this._extensionID = "9N95Q1ZZPMH4";
                        ExtensionUri = string.Format(ExtensionUri, "MPEG-2");
                        break;
                    case MFEditingErrorCode.MFEditingError_DRMProtectedFile:
                        _errorMsg = Strings.GetString("EditingUI.DRMProtectedFile");
                        NeedExtension = Visibility.Collapsed;
                        break;
                    default:
                        _errorMsg = Strings.GetString("idsUnableToUseVideo");
                        NeedExtension = Visibility.Collapsed;
                        break;
                }
            }
            else if (type == WarningType.ClearAllWarning)
            {
                NeedExtension = Visibility.Collapsed;
                ContinueBtnVisibility = Visibility.Visible;
                OKBtnVisibility = Visibility.Collapsed;
                CancelBtnVisibility = Visibility.Visible;
                // Turns any literal backslash-r-backslash-n text in the resource string into real
                // line breaks.
                _errorMsg = Strings.GetString("EditingUI.ClearAllWarning").Replace("\\r\\n", "\r\n");
            }
            else if (type == WarningType.SeekErrorWarning)
            {
                NeedExtension = Visibility.Collapsed;
                ConvertBtnVisibility = Visibility.Visible;
                OKBtnVisibility = Visibility.Collapsed;
                CancelBtnVisibility = Visibility.Visible;
                _errorMsg = Strings.GetString("EditingUI.SeekErrorWarning");
            }
            else if (type == WarningType.DX11UnsupportedWarning)
            {
                NeedExtension = Visibility.Collapsed;
                ConvertBtnVisibility = Visibility.Collapsed;
                OKBtnVisibility = Visibility.Visible;
                CancelBtnVisibility = Visibility.Collapsed;
                _errorMsg = Strings.GetString("EditingUI.DX11UnsupportedWarning");
            }
            else if (type == WarningType.OutOfMemoryWarning)
            {
                // Left alignment here and for the Windows N warning; both keep the link, set its
                // text to the FAQ string, and show only OK.
                textPanel.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                NeedExtension = Visibility.Visible;
                ConvertBtnVisibility = Visibility.Collapsed;
                OKBtnVisibility = Visibility.Visible;
                CancelBtnVisibility = Visibility.Collapsed;
                _extensionID = "0x8007000E";
                ExtensionUri = Strings.GetString("idsFAQ");
                _errorMsg = Strings.GetString("idsFailedOutOfMemory");              
            }
            else if (type == WarningType.WindowsNWarning)
            {
                textPanel.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                NeedExtension = Visibility.Visible;
                ConvertBtnVisibility = Visibility.Collapsed;
                OKBtnVisibility = Visibility.Visible;
                CancelBtnVisibility = Visibility.Collapsed;
                ExtensionUri = Strings.GetString("idsFAQ");
                _errorMsg = Strings.GetString("idsWindowsNError");
            }
            else if (type == WarningType.UnsupportedAudioOnlyFile)
            {
                // No message is set for this type, so ErrorMessage stays empty unless the caller
                // sets it.
                NeedExtension = Visibility.Collapsed;
                ConvertBtnVisibility = Visibility.Collapsed;
                OKBtnVisibility = Visibility.Collapsed;
                ContinueBtnVisibility = Visibility.Visible;
                CancelBtnVisibility = Visibility.Visible;
            }
        }

        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            this.Close();
        }

        private void GetExtension()
        {
            // Order matters: the Windows N type is checked first, then the out-of-memory marker,
            // and any other id opens a store product page through the ms-windows-store protocol.
            if (_type == WarningType.WindowsNWarning)
            {
                Process.Start("https://support.example/?p=45367");
            }
            else if (_extensionID == "0x8007000E")
            {
                Process.Start("https://support.example/?p=41913");
            }
            else
            {
                string extensionUrl = "ms-windows-store://pdp/?ProductId=" + _extensionID;
                Process.Start(extensionUrl);
            }
        }

        private void hyperLink_Click(object sender, RoutedEventArgs e)
        {
            GetExtension();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Closing without any of the buttons leaves DialogResult unset, so it is forced to
            // false and ShowDialog returns false just as with Cancel.
            if (!DialogResult.HasValue)
                this.DialogResult = false;
            base.OnClosing(e);
        }

        private void convertBtn_Click(object sender, RoutedEventArgs e)
        {
            // Gives the same result as OK; the caller tells the chosen action apart by the warning
            // type it opened.
            DialogResult = true;
            this.Close();
        }

        private void continueBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            this.Close();
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            // Cancel returns false, the same as closing the window any other way.
            DialogResult = false;
            this.Close();
        }
    }
}
