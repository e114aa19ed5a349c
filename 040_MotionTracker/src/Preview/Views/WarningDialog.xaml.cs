/*
 * Builds a modal warning dialog whose text, extension link and button set are chosen once in the
 * constructor. The choice comes from a WarningType and, for unsupported files, from an editing
 * error code. The window is its own DataContext, so the markup binds these plain properties; none
 * of them raise change notification, so later changes would not reach the bindings. A left-button
 * press on the link opens a store product page or an FAQ page, chosen by _extensionID; a press
 * anywhere else drags the window. Convert, Continue and OK close with true, while Cancel and exit
 * close with false, so callers read meaning from which buttons the type showed.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Diagnostics;

using MotionTracker.MTResources;



namespace MotionTracker.Preview.Views
{
    public partial class WarningDialog : Window
    {
        public WarningDialog(WarningType type, MFEditing.MFEditingErrorCode errCode = MFEditing.MFEditingErrorCode.NoError)
        {
            this.InitializeComponent();
            this.DataContext = this;
            this.Owner = Application.Current.MainWindow;

            // These are the defaults: the link is shown, and Convert, Continue and Cancel are
            // hidden. OKBtnVisibility is not set before the branches, so it keeps Visibility's
            // default, Visible, unless a branch hides it.
            NeedExtension = Visibility.Visible;

            ConvertBtnVisibility = Visibility.Collapsed;
            ContinueBtnVisibility = Visibility.Collapsed;
            CancelBtnVisibility = Visibility.Collapsed;

            if (type == WarningType.FileUnsupport)
            {
                _errorMsg = Strings.GetString("idsFileFormatNotSupported");
                // The link text is a composite format; each codec case fills its first placeholder
                // with the codec name, for example HEVC.
                ExtensionUri = Strings.GetString("idsInstallVideoExtension");

                switch (errCode)
                {
                    case MFEditing.MFEditingErrorCode.AV1VideoExtensionNotFound:
                        _extensionID = "9MVZQVXJBQ9V";
                        ExtensionUri = string.Format(ExtensionUri, "AV1");
                        break;
                    case MFEditing.MFEditingErrorCode.VP9VideoExtensionNotFound:
                        _extensionID = "9N4D0MSMP0PT";
                        ExtensionUri = string.Format(ExtensionUri, "VP9");
                        break;
                    case MFEditing.MFEditingErrorCode.HEVCVideoExtensionNotFound:
                        _extensionID = "9NMZLZ57R3T7";
                        ExtensionUri = string.Format(ExtensionUri, "HEVC");
                        break;
                    case MFEditing.MFEditingErrorCode.MPEG2VideoExtensionNotFound:
                        _extensionID = "9N95Q1ZZPMH4";
                        ExtensionUri = string.Format(ExtensionUri, "MPEG-2");
                        break;
                    // Any other code, including NoError, shows a generic message and hides the
                    // link, leaving _extensionID empty.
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

                // The resource stores line breaks as literal backslash-r-backslash-n sequences,
                // which are turned into real line breaks here.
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
                NeedExtension = Visibility.Visible;

                ConvertBtnVisibility = Visibility.Collapsed;
                OKBtnVisibility = Visibility.Visible;
                CancelBtnVisibility = Visibility.Collapsed;

                // This value is not a store product ID; it is the marker that GetExtension checks
                // to open the FAQ page instead of the store.
                _extensionID = "0x8007000E";
                ExtensionUri = Strings.GetString("idsFAQ");
                _errorMsg = Strings.GetString("idsFailedOutOfMemory");
                
            }
        }

        /// <summary>
        /// Holds the store product ID for the missing codec, or the out-of-memory marker; it stays
        /// empty when no link is shown.
        /// </summary>
        private string _extensionID = "";

        /// <summary>
        /// OK Button
        /// </summary>
        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        /// <summary>
        /// Launches the target through the shell: the FAQ page for the out-of-memory marker,
        /// otherwise the store product page for _extensionID.
        /// </summary>
        private void GetExtension()
        {
            if (_extensionID == "0x8007000E")
                Process.Start("https://support.example/how-to-resolve-the-out-of-memory-issue/");
            else
                Process.Start("ms-windows-store://pdp/?ProductId=" + _extensionID);
        }


        public Visibility NeedExtension { get; set; }

        public Visibility ConvertBtnVisibility { get; set; }
        public Visibility ContinueBtnVisibility { get; set; }
        public Visibility OKBtnVisibility { get; set; }
        public Visibility CancelBtnVisibility { get; set; }

        private string _errorMsg = "";
        public string ErrorMessage
        {
            get
            {
                return _errorMsg;
            }
            set
            {
                // The value is stored only when it differs, and no notification is raised either
                // way.
                if (value != _errorMsg)
                {
                    _errorMsg = value;
                }
            }
        }


        public string ExtensionUri { get; set; }
        


        /// <summary>
        /// A press on the hyperlink opens the extension target and returns without dragging.
        /// Presses elsewhere, or any exception while inspecting the source, fall through to
        /// DragMove.
        /// </summary>
        private void Move_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                try
                {
                    if (e.OriginalSource.GetType().FullName.Equals("System.Windows.Documents.Hyperlink"))
                    {
                        GetExtension();
                        return; // not drag while event from the hyperlink
                    }
                }
                catch { }
                DragMove();
            }
        }

        private void convertBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void continueBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void exitButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
}
