/*
 * Configurable modal message box. The constructor stores the message, an optional subtitle, an
 * optional FAQ link and a never-show-again option, then shows or hides controls to match. OK sets
 * Result to Yes and DialogResult to true; cancel sets No and false. A dialog closed any other way
 * keeps Result at its default, Cancel. After the dialog closes, a caller reads Result and, if the
 * check box was offered, GetNeverShowAgainState.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace MotionTracker.EditingUI
{
    public partial class MessageDialog : CommonUI.Controls.ShellDialogWindow
    {
        public bool _canNeverShow;
        public CustomMessageBoxResult Result { get; private set; } = CustomMessageBoxResult.Cancel;
        public string _subTitle = String.Empty;

        public MessageDialog(string msg,
            MessageDialogType type = MessageDialogType.OKType, String subTitle = null, bool canNeverShow = false, string faqUri = null)
        {
            InitializeComponent();
            this.Type = type;
            // A window cannot own itself, so the owner is assigned only when this dialog is not
            // the application's main window.
            if (Application.Current.MainWindow != this)
            {
                this.Owner = Application.Current.MainWindow;
            }

            // These are plain properties with no change notification, and they are set before the
            // DataContext. Changing them after construction does not update the bindings.
            this.Message = msg;
            this.SubTitle = subTitle;
            // An empty or null subtitle falls back to the AppName resource string. For example,
            // subTitle null gives the application name as the title, while "Warning" gives
            // "Warning".
            this.EffectiveTitle = string.IsNullOrEmpty(subTitle) ?
                                  MTResources.Strings.GetString("AppName") : subTitle;
            this._canNeverShow = canNeverShow;
            this.FAQUri = faqUri;
            this.DataContext = this;
            this.NeverShowAgainBox.Visibility = _canNeverShow
                                              ? Visibility.Visible
                                              : Visibility.Collapsed;
            // The header-style frame is used only when the never-show-again box is offered;
            // otherwise the frame shows content only.
            this.DialogFrame.DialogType = _canNeverShow
                                              ? CommonUI.Controls.DialogType.Header
                                              : CommonUI.Controls.DialogType.ContentOnly;
            // The FAQ link is shown only when a non-empty URI was passed, which is the only case
            // in which its click handler can run with a value.
            this.FAQTextBlock.Visibility = string.IsNullOrEmpty(faqUri) ?
                                           Visibility.Collapsed : Visibility.Visible;

            // All three buttons start collapsed. A type other than OKType or YesNoType leaves none
            // of them visible.
            okBtn.Visibility = yesBtn.Visibility =
                noBtn.Visibility = Visibility.Collapsed;

            switch (Type)
            {
                case MessageDialogType.OKType:
                    okBtn.Visibility = Visibility.Visible;
                    break;
                case MessageDialogType.YesNoType:
                    yesBtn.Visibility = noBtn.Visibility = Visibility.Visible;
                    break;
            }
        }

        public string SubTitle
        {
            get
            {
                return _subTitle;
            }
            set
            {
                _subTitle = value;
            }
        }

        public MessageDialogType Type { get; set; }
        public string Message { get; set; }
        public string EffectiveTitle { get; set; }
        public string FAQUri { get; set; }

        private void FAQTextBlock_Click(object sender, RoutedEventArgs e)
        {
            Process.Start(this.FAQUri);
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            Result = CustomMessageBoxResult.Yes;
            this.DialogResult = true;
            this.Close();
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            Result = CustomMessageBoxResult.No;
            this.DialogResult = false;
            this.Close();
        }

        public bool GetNeverShowAgainState()
        {
            // An indeterminate check box, where IsChecked is null, counts as not checked.
            return (NeverShowAgainBox.IsChecked == null) ?
                   false : (bool)NeverShowAgainBox.IsChecked;
        }
    }
}
