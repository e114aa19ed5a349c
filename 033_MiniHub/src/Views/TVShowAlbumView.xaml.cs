/*
 * Exported under "MainViewMode.TVShowAlbum" as a non-shared part, so each import gets a new view.
 * It takes its view model from the locator. On Loaded, it picks a stored view setting for the
 * playlist being shown, or a shared one otherwise.
 */
using MiniHub.Helper;
using MiniHub.ViewModels;
using Ellemex.Framework.MediaLibrary;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Windows;

namespace MiniHub.Views
{
    [ExportView("MainViewMode.TVShowAlbum")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class TVShowAlbumView
    {
        public TVShowAlbumView()
        {
            Loaded += self_Loaded;
            Unloaded += self_Unloaded;
            DataContext = Locator.Instance.ViewModels["MainViewMode.TVShowAlbum"];

            this.InitializeComponent();
        }

        private void self_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        private void self_Loaded(object sender, RoutedEventArgs e)
        {
            var viewModel = (TVShowAlbumViewModel)Locator.Instance.ViewModels["MainViewMode.TVShowAlbum"];

            if (viewModel.ItemContext is Playlist pl)
            {
                // Each playlist gets its own setting entry. For example, a PKPlaylist that formats
                // as 42 looks up "TVShowAlbumView42".
                this.Setting = MiniHubViewSettingsHelper.Instance.Settings["TVShowAlbumView" + pl.PKPlaylist.ToString(CultureInfo.CurrentCulture)];
            }
            else
            {
                // Used when the item context is anything other than a Playlist, including null.
                this.Setting = MiniHubViewSettingsHelper.Instance.Settings["TVShowAlbumView"];
            }
        }
    }
}
