/*
 * A taskbar exported for the "MainViewMode.BackItUpVideoPlayback" view mode, with a new instance
 * each time it is requested.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Elnolin.Sdk.Attributes;

namespace Elnolin.Views
{
    /// <summary>
    /// Interaction logic for BackItUpVideoPlaybackTaskbar.xaml
    /// </summary>
    [ExportTaskbar("MainViewMode.BackItUpVideoPlayback")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class BackItUpVideoPlaybackTaskbar : UserControl
    {
        public BackItUpVideoPlaybackTaskbar()
        {
            InitializeComponent();
        }
    }
}
