/*
 * Image album browser view model that fills in the album manager base with image values: media
 * kind, content type, title, album-creation command, and a display mode stored under
 * "Main.ImageAlbumView". It also supplies a keyed last-view record for the current album. It runs
 * a small balloon-tip flow: activation shows the export-image tip when IsShowBalloonForImage is
 * set, and deactivation or closing the balloon window clears that flag.
 */
using System.ComponentModel.Composition;
using System.Globalization;
using Ellemex.Framework.SmmContracts;
using Ellemex.Framework.SmmContracts.MainApp;
using Ellemex.Framework.SmmContracts.MediaLibrary;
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
using System.Windows.Input;
using Elnolin.Association;
using Elnolin.Contracts.MainApp;
using Elnolin.Contracts.Privilege;
using Elnolin.Contracts.Privilege.Monetization;
using static Elnolin.Contracts.MainApp.StartupConfiguration;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// Exported under its own type and as AlbumManagerViewModel, and as a view model under both
    /// ContractName and the image album browsing view mode.
    /// </summary>
    [Export]
    [Export(typeof(AlbumManagerViewModel))]
    [ExportViewModel(ContractName)]
    [ExportViewModel("MainViewMode.ImageAlbumBrowsing")]
    public class ImageAlbumManagerViewModel : AlbumManagerViewModel, ILastViewSupport
    {
        public const string ContractName = "Core.ImageAlbumManagerViewModel";

        /// <summary>
        /// ViewMode repeats the view-mode name from the export attribute, and the new-album view
        /// model gets the same command that CreateVirtualAlbumCommand returns.
        /// </summary>
        public ImageAlbumManagerViewModel()
        {
            ViewMode = "MainViewMode.ImageAlbumBrowsing";
            NewAlbumViewModel.CreateNewGroupCommand = MainView.CreateImageAlbumCommand;
        }

        public override MediaKind MediaKind
        {
            get { return MediaKind.Image; }
        }

        public override ICommand CreateVirtualAlbumCommand
        {
            get { return MainView.CreateImageAlbumCommand; }
        }

        /// <summary>
        /// Returns null when no album is selected; otherwise resolves the "Image.Album" keyed
        /// last-view export and sets its key to the album's playlist key.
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
                var lastView = CompositionHelper.Default.Container.GetExportedValue<IKeyedLastView>("Image.Album");
                lastView.Key = currentAlbum.PlaylistKey;

                return (lastView);
            }
        }

        protected override string ContentType => "ContentType.Image";

        public override string Title
        {
            get
            {
                // The browsing title format string gets the localized photos word as its one
                // argument.
                return string.Format(CultureInfo.CurrentCulture, Strings.IDS_BROWSING_TITLE, Strings.IDS_PHOTOS);
            }
        }

        public override MediaItemDisplayMode MediaItemDisplayMode
        {
            get
            {
                return (KwikViewHelper.Value.GetMediaItemDisplayMode("Main.ImageAlbumView"));
            }
            set
            {
                // Writes are ignored unless the mode differs from the stored one and this view
                // model is the main view's current content; an accepted change both stores the
                // mode and raises the notification.
                if (value != KwikViewHelper.Value.GetMediaItemDisplayMode("Main.ImageAlbumView"))
                {
                    if (MainView.CurrentContentViewModel == this)
                    {
                        KwikViewHelper.Value.SetMediaItemDisplayMode("Main.ImageAlbumView", value);
                        ReportPropertyChanged("MediaItemDisplayMode");
                    }
                }
            }
        }
        public override bool IsBalloonWindowClosed
        {
            get 
            {
                return base.IsBalloonWindowClosed;
            }
            set
            {
                // Only a real change is stored and notified; closing also clears
                // IsShowBalloonForImage, so the next activation does not show the export tip.
                if ((base.IsBalloonWindowClosed != value))
                {
                    base.IsBalloonWindowClosed = value;

                    ReportPropertyChanged("IsBalloonWindowClosed");

                    if (value)
                    {
                        IsShowBalloonForImage = false;
                    }
                }
            }
        }
        protected override void OnActivated()
        {
            base.OnActivated();

            if (IsShowBalloonForImage)
            {
                IsExportImageBalloonTipVisible = true;
            }
        }

        protected override void OnDeactivated()
        {
            base.OnDeactivated();

            // Clearing both here means a later activation shows the tip only if the flag is set
            // again.
            IsShowBalloonForImage = false;
            IsExportImageBalloonTipVisible = false;
        }
    }
}
