/*
 * Menu container exported under five browsing and playback modes, so each of those modes composes
 * this same container type. The non-shared policy gives each import its own instance, and the
 * constructor only builds its markup.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Ellemex;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Composition;
using Elnolin.ViewModels;

namespace Elnolin.Views
{
    [ExportMenuContainer("MainViewMode.BackItUpRecentlyAddedMusicPlayback")]
    [ExportMenuContainer("MainViewMode.BackItUpRecentlyAddedImageAndVideoBrowsing")]
    [ExportMenuContainer("MainViewMode.BackItUpRecentlyAddedMusicBrowsing")]
    [ExportMenuContainer("MainViewMode.BackItUpImageAndVideoBrowsing")]
    [ExportMenuContainer("MainViewMode.BackItUpMusicBrowsing")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class BackItUpMediaItemContextMenu : CompositionItemsContainer
    {
        public BackItUpMediaItemContextMenu()
        {
            InitializeComponent();
        }
    }
}
