namespace Elnolin.Plugins.FaceRecognition.Dialogs
{
    using System.Windows;

    /// <summary>
    /// Asks the name of a new face group (a proposed name is filled in). Result is OK when the
    /// user confirmed the name, Cancel otherwise.
    /// </summary>
    public partial class CreateGroupDialog : Window
    {
        public CreateGroupDialog()
        {
            this.InitializeComponent();
            this.Result = MessageBoxResult.Cancel;
            this.Loaded += (sender, e) => { this.GroupNameBox.Focus(); this.GroupNameBox.SelectAll(); };
        }

        public MessageBoxResult Result { get; private set; }

        public string GroupName
        {
            get { return this.GroupNameBox.Text.Trim(); }
            set { this.GroupNameBox.Text = value ?? string.Empty; }
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            this.Result = MessageBoxResult.OK;
            this.Close();
        }
    }
}
