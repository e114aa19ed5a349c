/*
 * Code-behind for the view exported as "MainViewMode.BackItUpMusicPlayback", one instance per
 * import, which only loads its markup.
 */
using Elnolin.Sdk.Attributes;
using System.ComponentModel.Composition;

namespace Elnolin.Views
{
    [ExportView("MainViewMode.BackItUpMusicPlayback")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class BackItUpMusicPlaybackView 
    {
        public BackItUpMusicPlaybackView() 
        {
            InitializeComponent();
        }
    }
}
