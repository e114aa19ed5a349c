/*
 * Dialog for entering a profile name. Typed characters that are invalid in file names are
 * rejected, and OK is enabled only while the box holds non-whitespace text. OK closes with
 * DialogResult true, so the caller can then read ProfileName.
 */
using Ellemex.Framework.UXLibrary.Controls;
using SelleVan.Common;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SelleVan
{
    /// <summary>
    /// SaveProfileDlg.xaml 的交互逻辑
    /// </summary>
    public partial class SaveProfileDlg : ToolWindow
    {
        public SaveProfileDlg()
        {
            InitializeComponent();

            Owner = AppSolution.MainWindow;
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            Close();
        }

        public static readonly DependencyProperty ProfileNameProperty = DependencyProperty.Register("ProfileName", typeof(string), typeof(SaveProfileDlg));
        public string ProfileName
        {
            get { return (string)GetValue(ProfileNameProperty); }
            set { SetValue(ProfileNameProperty, value); }
        }

        private void EditableNameBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Marking the preview event handled drops the whole composed text before it reaches
            // the box; pasted text does not raise this event, so it is not filtered here.
            if (e.Text.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                e.Handled = true;
            }
        }

        private void EditableNameBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var currentName = (sender as TextBox).Text;
            // Whitespace-only names, such as three spaces, count as empty and keep OK disabled.
            if (string.IsNullOrWhiteSpace(currentName))
            {
                OKButton.IsEnabled = false;
            }
            else
            {
                OKButton.IsEnabled = true;
            }
        }
    }
}
