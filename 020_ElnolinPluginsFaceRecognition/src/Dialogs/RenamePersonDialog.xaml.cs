namespace Elnolin.Plugins.FaceRecognition.Dialogs
{
    using System.Windows;

    /// <summary>
    /// Asks the name that the selected persons get. Result is OK when the user confirmed a name,
    /// Cancel otherwise.
    /// </summary>
    public partial class RenamePersonDialog : Window
    {
        public RenamePersonDialog()
        {
            this.InitializeComponent();
            this.Result = MessageBoxResult.Cancel;
            this.Loaded += (sender, e) => this.PersonNameBox.Focus();
        }

        public MessageBoxResult Result { get; private set; }

        public string PersonName
        {
            get { return this.PersonNameBox.Text.Trim(); }
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            this.Result = MessageBoxResult.OK;
            this.Close();
        }
    }
}
