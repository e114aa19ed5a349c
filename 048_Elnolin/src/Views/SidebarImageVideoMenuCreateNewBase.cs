using Elnolin.Sdk.Composition;

namespace Elnolin.Views
{
    /// <summary>
    /// The "create new" menu of a library's sidebar entry: its item creates an album through the CreateVirtualAlbumCommand
    /// of the view model that the subclass sets as the item's DataContext.
    /// </summary>
    public partial class SidebarImageVideoMenuCreateNew : CompositionItemsContainer
    {
        public SidebarImageVideoMenuCreateNew()
        {
            InitializeComponent();
            createAlbum.Header = Elnolin.Sdk.Resources.Strings.IDS_ALBUM;
        }
    }
}
