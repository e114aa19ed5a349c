namespace Elnolin.Plugins.FaceRecognition.Views
{
    using System.Windows.Controls;

    /// <summary>
    /// The context menu of the Faces sidebar category (its DataContext is the category).
    /// </summary>
    public partial class FacesSidebarContextMenu : ContextMenu
    {
        public FacesSidebarContextMenu()
        {
            this.InitializeComponent();
        }
    }
}
