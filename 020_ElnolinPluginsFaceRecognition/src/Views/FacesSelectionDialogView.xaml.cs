namespace Elnolin.Plugins.FaceRecognition.Views
{
    using System.Windows;
    using System.Windows.Input;

    /// <summary>
    /// Lets the user pick a person (its DataContext is a FacesSelectionDialog). Result is OK when
    /// a person was picked and confirmed, Cancel otherwise.
    /// </summary>
    public partial class FacesSelectionDialogView : Window
    {
        public FacesSelectionDialogView()
        {
            this.InitializeComponent();
            this.Result = MessageBoxResult.Cancel;
        }

        public MessageBoxResult Result { get; private set; }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            this.Confirm();
        }

        private void FacesList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            this.Confirm();
        }

        private void Confirm()
        {
            if (this.FacesList.SelectedItem == null)
            {
                return;
            }

            this.Result = MessageBoxResult.OK;
            this.Close();
        }
    }
}
