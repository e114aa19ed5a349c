/*
 * Modal recovery prompt whose text comes from the EditingUI.RecoverMsg resource. OK closes with a
 * true result; cancel, or any other close, gives false.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace MotionTracker.EditingUI
{
    /// <summary>
    /// Interaction logic for RecoverDialog.xaml
    /// </summary>
    public partial class RecoverDialog : CommonUI.Controls.ShellDialogWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// The field starts empty rather than null, so the constructor's assignment of a non-empty
        /// resource string counts as a change.
        /// </summary>
        private String _msg = "";

        public event PropertyChangedEventHandler PropertyChanged;

        public RecoverDialog()
        {
            InitializeComponent();
            this.DataContext = this;
            this.Owner = Application.Current.MainWindow;

            // Any literal backslash-r-backslash-n text in the resource string becomes a real CRLF
            // line break before display.
            this.Message = MTResources.Strings.GetString("EditingUI.RecoverMsg").Replace("\\r\\n", "\r\n");
        }

        public String Message
        {
            get { return _msg; }
            set
            {
                // A notification is raised only on an actual change. The handler is copied to a
                // local first, so an unsubscribe between the null check and the call cannot lead
                // to a null call.
                if (value != _msg)
                {
                    _msg = value;
                    PropertyChangedEventHandler handler = PropertyChanged;
                    if (handler != null)
                    {
                        handler(this, new PropertyChangedEventArgs("Message"));
                    }
                }
            }
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            if (!this.DialogResult.HasValue)
            {
                this.DialogResult = false;
            }
            base.OnClosing(e);
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }
    }
}
