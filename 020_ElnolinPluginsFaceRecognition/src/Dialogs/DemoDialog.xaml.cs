namespace Elnolin.Plugins.FaceRecognition.Dialogs
{
    using System.Windows;

    /// <summary>
    /// Shows how the face recognition is used (the instruction art is a blank placeholder).
    /// </summary>
    public partial class DemoDialog : Window
    {
        public DemoDialog()
        {
            this.InitializeComponent();
        }
    }
}
