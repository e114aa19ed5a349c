using System.Diagnostics;
using System.Reflection;
using System.Windows;
using CommonUI.Controls;

namespace MotionTracker.EditingUI
{
    /// <summary>
    /// Shows the program's name (its title string) and the file version of the program.
    /// </summary>
    public partial class AboutDialog : ShellDialogWindow
    {
        public AboutDialog()
        {
            InitializeComponent();
            Owner = Application.Current.MainWindow;
            ProductText.Text = MTResources.Strings.GetString("TitleName");
            VersionText.Text = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
