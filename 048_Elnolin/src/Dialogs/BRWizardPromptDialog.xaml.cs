using Ellemex.Framework.UXLibrary.Controls;
using System.Windows;

namespace Elnolin.Dialogs
{
    /// <summary>
    /// Interaction logic for BRWizardPromptDialog.xaml
    /// </summary>
    public partial class BRWizardPromptDialog : ToolWindow
    {
        /// <summary>
        /// Prompt with up to three message lines and a "never show me again" flag; the caller reads
        /// IsNeverShowMeAgain after the dialog closes.
        /// </summary>
        public BRWizardPromptDialog()
        {
            InitializeComponent();
        }
        public string MessageText1
        {
            get { return (string)GetValue(MessageText1Property); }
            set { SetValue(MessageText1Property, value); }
        }

        // Using a DependencyProperty as the backing store for MessageText1.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty MessageText1Property =
            DependencyProperty.Register("MessageText1", typeof(string), typeof(BRWizardPromptDialog));

        public string MessageText2
        {
            get { return (string)GetValue(MessageText2Property); }
            set { SetValue(MessageText2Property, value); }
        }

        // Using a DependencyProperty as the backing store for MessageText2.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty MessageText2Property =
            DependencyProperty.Register("MessageText2", typeof(string), typeof(BRWizardPromptDialog));

        public string MessageText3
        {
            get { return (string)GetValue(MessageText3Property); }
            set { SetValue(MessageText3Property, value); }
        }

        // Using a DependencyProperty as the backing store for MessageText3.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty MessageText3Property =
            DependencyProperty.Register("MessageText3", typeof(string), typeof(BRWizardPromptDialog));

        /// <summary>
        /// Defaults to false since no default value is registered; the caller decides whether to
        /// store it.
        /// </summary>
        public bool IsNeverShowMeAgain
        {
            get { return (bool)GetValue(IsNeverShowMeAgainProperty); }
            set { SetValue(IsNeverShowMeAgainProperty, value); }
        }
        // Using a DependencyProperty as the backing store for IsNeverShowMeAgain.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsNeverShowMeAgainProperty =
            DependencyProperty.Register("IsNeverShowMeAgain", typeof(bool), typeof(BRWizardPromptDialog));

        /// <summary>
        /// Setting DialogResult on a modal window already closes it; the explicit Close is then
        /// redundant but harmless.
        /// </summary>
        private void ok_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        private void cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }
    }
}
