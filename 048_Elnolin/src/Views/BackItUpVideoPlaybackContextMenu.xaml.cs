/*
 * A context menu exported for the "MainViewMode.BackItUpVideoPlayback" view mode, with a new
 * instance each time it is requested.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Elnolin.Sdk.Attributes;

namespace Elnolin.Views
{
    /// <summary>
    /// Interaction logic for BackItUpVideoPlaybackContextMenu.xaml
    /// </summary>
    [ExportContextMenu("MainViewMode.BackItUpVideoPlayback")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class BackItUpVideoPlaybackContextMenu : ContextMenu
    {
        public BackItUpVideoPlaybackContextMenu()
        {
            InitializeComponent();
        }
    }
}
