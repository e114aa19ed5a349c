/*
 * Video album browser view model that fills in the album manager base with video values: media
 * kind, content type and title. It uses the main view's video-album command to create albums and
 * keeps its display mode under "Main.VideoAlbumView", separate from the image setting. Unlike the
 * image version, it has no balloon-tip handling.
 */
using Ellemex.Framework.SmmContracts;
using Ellemex.Framework.SmmContracts.MainApp;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Elnolin.Association;
using Elnolin.Contracts.MainApp;
using Elnolin.Contracts.Privilege;
using Elnolin.Contracts.Privilege.Monetization;
using Elnolin.Helper;
using Elnolin.Model;
using Elnolin.Model.Entity;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Base;
using Elnolin.Sdk.Features.LastView;
using Elnolin.Sdk.Features.MessageBox;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.Interface;
using Elnolin.Sdk.Rights.ViewRight;
using Elnolin.Sdk.Resources;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Windows.Input;
using static Elnolin.Contracts.MainApp.Constants;
using static Elnolin.Contracts.MainApp.StartupConfiguration;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// Exported under its own type and as a view model under ContractName and the video album
    /// browsing view mode.
    /// </summary>
    [Export]
    [ExportViewModel(ContractName)]
    [ExportViewModel("MainViewMode.VideoAlbumBrowsing")]
    public class VideoAlbumManagerViewModel : AlbumManagerViewModel, ILastViewSupport
    {
        public const string ContractName = "Core.VideoAlbumManagerViewModel";

        /// <summary>
        /// ViewMode matches the export attribute's view-mode name, and new albums use the same
        /// command as CreateVirtualAlbumCommand.
        /// </summary>
        public VideoAlbumManagerViewModel()
        {
            ViewMode = "MainViewMode.VideoAlbumBrowsing";
            NewAlbumViewModel.CreateNewGroupCommand = MainView.CreateVideoAlbumCommand;
        }

        public override MediaKind MediaKind
        {
            get { return MediaKind.Video; }
        }

        public override ICommand CreateVirtualAlbumCommand
        {
            get { return MainView.CreateVideoAlbumCommand; }
        }

        /// <summary>
        /// Null when no album is selected; otherwise the "Video.Album" keyed last-view export,
        /// keyed by the album's playlist key.
        /// </summary>
        ILastView ILastViewSupport.LastView
        {
            get
            {
                var currentAlbum = CurrentAlbum;
                if (currentAlbum == null)
                {
                    return (null);
                }
                var lastView = CompositionHelper.Default.Container.GetExportedValue<IKeyedLastView>("Video.Album");
                lastView.Key = currentAlbum.PlaylistKey;

                return (lastView);
            }
        }

        protected override string ContentType => "ContentType.Video";

        public override string Title
        {
            get
            {
                // The localized videos word fills the browsing title format.
                return string.Format(CultureInfo.CurrentCulture, Strings.IDS_BROWSING_TITLE, Strings.IDS_VIDEOS);
            }
        }

        public override MediaItemDisplayMode MediaItemDisplayMode
        {
            get
            {
                return (KwikViewHelper.Value.GetMediaItemDisplayMode("Main.VideoAlbumView"));
            }
            set
            {
                // The new mode is stored and notified only if it differs from the stored one and
                // this view model is the current content view.
                if (value != KwikViewHelper.Value.GetMediaItemDisplayMode("Main.VideoAlbumView"))
                {
                    if (MainView.CurrentContentViewModel == this)
                    {
                        KwikViewHelper.Value.SetMediaItemDisplayMode("Main.VideoAlbumView", value);
                        ReportPropertyChanged("MediaItemDisplayMode");
                    }
                }
            }
        }
    }
}
