/*
 * Shows a playback error dialog that either offers a store link for a missing video codec
 * extension or reports a damaged file. The constructor picks the message, link text and store
 * product ID from the error code. It then sets itself as DataContext so bindings read those
 * properties. Its buttons close the window or open the store page for the chosen ID.
 */
using CommonUI.Controls;
using DorleRex.Helper;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;

namespace DorleRex.Dialog
{
    /// <summary>
    /// WarningDialog.xaml 的交互逻辑
    /// </summary>
    public partial class WarningDialog : ShellDialogWindow
    {
        public Visibility NeedExtension { get; set; } = Visibility.Visible;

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
        /// <summary>
        /// Store product ID for the missing codec, assigned only by the four codec cases below.
        /// </summary>
        private string _extensionID = "";
        private string _errorMsg = "";
        public WarningDialog(PlaybackError errCode)
        {
            InitializeComponent();
            // Bindings under this window resolve against this instance's properties.
            this.DataContext = this;

            // These defaults hold for every codec case; only the default branch replaces the
            // message and hides the extension part.
            NeedExtension = Visibility.Visible;
            _errorMsg = DorleRex.Resources.Strings.IDS_CODEC_NOT_SUPPORTED;
            ExtensionUri = DorleRex.Resources.Strings.IDS_VIDEO_EXTENSION;

            switch (errCode)
            {
                case PlaybackError.AV1VideoExtensionNotFound:
                    _extensionID = "9MVZQVXJBQ9V";
                    // The codec name fills the link-text resource's first placeholder, so AV1
                    // yields that text with AV1 in it.
                    ExtensionUri = String.Format( ExtensionUri, "AV1");
                    break;
                case PlaybackError.VP9VideoExtensionNotFound:
                    _extensionID = "9N4D0MSMP0PT";
                    ExtensionUri = String.Format( ExtensionUri, "VP9");
                    break;
                case PlaybackError.HEVCVideoExtensionNotFound:
                    _extensionID = "9NMZLZ57R3T7";
                    ExtensionUri = String.Format( ExtensionUri, "HEVC");
                    break;
                case PlaybackError.MPEG2VideoExtensionNotFound:
                    _extensionID = "9N95Q1ZZPMH4";
                    ExtensionUri = String.Format( ExtensionUri, "MPEG-2");
                    break;
                // Any other error code is reported as a damaged file with no extension offer.
                default:
                    _errorMsg = DorleRex.Resources.Strings.IDS_IOERROR_READ_FILEDAMAGED;
                    NeedExtension = Visibility.Collapsed;
                    break;
            }
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Builds an ms-windows-store product-page URI from the ID picked in the constructor
            // and passes it to Process.Start.
            Process.Start("ms-windows-store://pdp/?ProductId="+_extensionID);  
        }
    }
}
