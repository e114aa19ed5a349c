using System.ComponentModel.Composition;

using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Composition;

namespace Elnolin.Views.CompositionItems
{
    /// <summary>
    /// Interaction logic for MusicPlaybackViewContextMenu.xaml
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportMenuContainer("MainViewMode.MusicPlayback-MediaHub.MediaItemViewMode.Music.DetailView")]	//in view details mode   
    [ExportMenuContainer("MainViewMode.MusicPlayback")]				                            //in view list mode 
    [ExportMenuContainer("MainViewMode.PlaylistEdit")]			                            //in playlist edit mode
    [ExportMenuContainer("MainViewMode.MusicSmartPlaylist")]
    [ExportMenuContainer("MainViewMode.MusicMarked")]
    public partial class MusicPlaybackViewContextMenu : CompositionItemsContainer
    {
        /// <summary>
        /// One class serves five menu keys. NonShared means each importing view gets a separate
        /// instance rather than all five views sharing one. The XAML declares no children, so every
        /// instance starts empty.
        /// </summary>
        public MusicPlaybackViewContextMenu()
        {
            InitializeComponent();
        }
    }
}
