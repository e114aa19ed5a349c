/*
 * Dialog showing a message with two choices: continuing returns DialogResult true, while upgrading
 * passes a web address to Process.Start and returns false.
 */
using Ellemex.Framework.UXLibrary.Controls;
using System.Windows;
using System.Windows.Controls;

namespace Ellemex.Duplicate.Dialogs
{
    /// <summary>
    /// Interaction logic for UpgradeDialog.xaml
    /// </summary>
    public partial class UpgradeDialog : ToolWindow
    {
        public static readonly DependencyProperty TextProperty =
           DependencyProperty.Register("Text", typeof(string), typeof(UpgradeDialog));


        public UpgradeDialog(string text)
        {
            // Text and the data context are set before the XAML loads, so bindings to Text see the
            // value on first evaluation.
            this.Text = text;
            this.DataContext = this;
            InitializeComponent();
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        #region Event Handlers

        private void continueBtn_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        private void upgradeBtn_Click(object sender, RoutedEventArgs e)
        {
            // The page opens before the dialog closes; DialogResult false tells the caller the
            // user chose to upgrade.
            System.Diagnostics.Process.Start("https://upgrade.example/redir.php?id=14187");
            this.DialogResult = false;
            this.Close();
        }
        #endregion

    }
}
