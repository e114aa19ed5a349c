using System.Windows;
using CommonUI.Controls;

namespace MotionTracker.EditingUI
{
    /// <summary>
    /// Picks a colour for the colour property view model it is given as DataContext: OK applies the
    /// picked colour through the view model's apply command, Cancel puts the original colour back.
    /// </summary>
    public partial class ColorPickerDialog : ShellDialogWindow
    {
        public ColorPickerDialog()
        {
            InitializeComponent();
            Owner = Application.Current.MainWindow;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
}
