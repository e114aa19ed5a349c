using System.ComponentModel.Composition;
using System.Windows.Controls;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;

namespace Elnolin.Views
{
    /// <summary>
    /// The playlist screen: the name and the music of the playlist file presented (its taskbar adds it to the
    /// library).
    /// </summary>
    [ExportView("MainViewMode.PlaylistEdit")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class PlaylistEditView : UserControl
    {
        public PlaylistEditView()
        {
            InitializeComponent();
            DataContext = Locator.Instance.ViewModels["MainViewMode.PlaylistEdit"];
        }
    }
}
