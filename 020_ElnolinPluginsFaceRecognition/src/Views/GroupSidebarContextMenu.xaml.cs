namespace Elnolin.Plugins.FaceRecognition.Views
{
    using System.Windows.Controls;

    /// <summary>
    /// The context menu of a face group in the sidebar (its DataContext is the group item).
    /// </summary>
    public partial class GroupSidebarContextMenu : ContextMenu
    {
        public GroupSidebarContextMenu()
        {
            this.InitializeComponent();
        }
    }
}
