namespace Ellemex.Recode.Dialogs
{
    using System.Windows;

    using Ellemex.Framework.UXLibrary.Controls;
    using Ellemex.Recode.ViewModels;

    /// <summary>
    /// The advanced encoder settings of the profile being edited (bound to its view model).
    /// </summary>
    public partial class EncoderSettingsDlg : ToolWindow
    {
        public EncoderSettingsDlg(EditProfileVM editProfile)
        {
            this.InitializeComponent();
            this.DataContext = editProfile;
        }

        private void OnOK(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }
}
