/*
 * Two view models, one for images and one for videos, browse smart albums on top of the shared
 * SmartAlbumManagerViewModel base. Each supplies its media kind, content-type key, window title
 * and album-creation command. Each also implements ILastViewSupport by mapping the current album's
 * smart album type to a last-view object fetched by name from the composition container. The image
 * variant also ties the export balloon tip to activation: it shows the tip on activation when
 * IsShowBalloonForImage is set, and clears the flags on deactivation or when the balloon window is
 * marked closed.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Unity;
using Ellemex.Core;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmContracts.Medialib;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Elnolin.Sdk.Features.LastView;
using Elnolin.Sdk.UserExperience;
using Elnolin.ViewModels.MiniHub;
using Preferences.Interop;
using Elnolin.Sdk.Messaging;
using Ellemex.Framework.Core;
using Ellemex.Framework.Core.Logging;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk;
using Elnolin.Sdk.Resources;
using Elnolin.Sdk.Services.MediaBrowser;

namespace Elnolin.ViewModels
{
    [Export]
    [ExportViewModel("MainViewMode.ImageSmartAlbumBrowsing")]
    public class ImageSmartAlbumManagerViewModel : SmartAlbumManagerViewModel, ILastViewSupport
    {
        public override MediaKind MediaKind
        {
            get { return MediaKind.Image ; }
        }

        /// <summary>
        /// Returns null when no album is selected or the album's type has no case, so callers must
        /// handle null. Each export name joins the "Image." prefix with the album type, for example
        /// Rated maps to "Image.Rated".
        /// </summary>
        ILastView ILastViewSupport.LastView
        {
            get
            {
                SmartAlbumViewModelBase album = CurrentAlbum;
                if (album == null)
                    return null;

                switch (album.SmartAlbumType)
                {
                    case SmartAlbumType.Rated:
                        return CompositionHelper.Default.Container.GetExportedValue<ILastView>("Image.Rated");

                    case SmartAlbumType.Recent_Added:
                        return CompositionHelper.Default.Container.GetExportedValue<ILastView>("Image.RecentlyAdded");

                    case SmartAlbumType.Recent_Modified:
                        return CompositionHelper.Default.Container.GetExportedValue<ILastView>("Image.RecentlyModified");

                    case SmartAlbumType.Tagged:
                        // Key is assigned on every read of this property, so the returned view
                        // carries the current album's key rather than one set earlier.
                        IKeyedLastView taggedView = CompositionHelper.Default.Container.GetExportedValue<IKeyedLastView>("Image.SmartAlbum");
                        taggedView.Key = album.SmartAlbumKey;
                        return taggedView;

                    default:
                        return null;
                }
            }
        }
        #region Override from SmartAlbumManagerViewModel

        protected override string ContentType
        {
            get
            {
                return "ContentType.Image";
            }
        }

        #endregion

        public override string Title
        {
            get
            {
                // Fills the shared browsing title format with the photos label, formatted with the
                // current culture.
                return string.Format(CultureInfo.CurrentCulture, Strings.IDS_BROWSING_TITLE, Strings.IDS_PHOTOS);
            }
        }

        public override ICommand CreateVirtualAlbumCommand
        {
            get
            {
                return MainView.CreateImageAlbumCommand;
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
                // Acts only on a real change, so assigning the current value again raises no
                // notification and leaves IsShowBalloonForImage as it was.
                if (base.IsBalloonWindowClosed != value)
                {
                    base.IsBalloonWindowClosed = value;
                    this.ReportPropertyChanged("IsBalloonWindowClosed");
                    // Closing the balloon window also drops the pending image balloon request, so
                    // the next OnActivated will not show the export tip. Setting false does not
                    // restore the request.
                    if (value)
                    {
                        IsShowBalloonForImage = false;
                    }
                }
            }
        }

        protected override void OnActivated()
        {
            // Base activation runs first, then the export tip is shown only if a balloon request
            // is still pending.
            base.OnActivated();
            if (IsShowBalloonForImage)
            {
                IsExportImageBalloonTipVisible = true;
            }
        }

        protected override void OnDeactivated()
        {
            base.OnDeactivated();
            // Both flags are cleared so neither a pending request nor a visible tip carries over
            // after the view is left.
            IsShowBalloonForImage = false;
            IsExportImageBalloonTipVisible = false;
        }
    }

    [Export]
    [ExportViewModel("MainViewMode.VideoSmartAlbumBrowsing")]
    public class VideoSmartAlbumManagerViewModel : SmartAlbumManagerViewModel, ILastViewSupport
    {

        public override MediaKind MediaKind
        {
            get { return MediaKind.Video; }
        }

        /// <summary>
        /// Same mapping as the image variant, but with "Video."-prefixed export names, for example
        /// Recent_Added maps to "Video.RecentlyAdded". Null is returned for no album or an unmapped
        /// type.
        /// </summary>
        ILastView ILastViewSupport.LastView
        {
            get
            {
                SmartAlbumViewModelBase album = CurrentAlbum;
                if (album == null)
                    return null;

                switch (album.SmartAlbumType)
                {
                    case SmartAlbumType.Rated:
                        return CompositionHelper.Default.Container.GetExportedValue<ILastView>("Video.Rated");

                    case SmartAlbumType.Recent_Added:
                        return CompositionHelper.Default.Container.GetExportedValue<ILastView>("Video.RecentlyAdded");

                    case SmartAlbumType.Recent_Modified:
                        return CompositionHelper.Default.Container.GetExportedValue<ILastView>("Video.RecentlyModified");

                    case SmartAlbumType.Tagged:
                        // Key is set on each read here as well, so the keyed view always reflects
                        // the album current at that moment.
                        IKeyedLastView taggedView = CompositionHelper.Default.Container.GetExportedValue<IKeyedLastView>("Video.SmartAlbum");
                        taggedView.Key = album.SmartAlbumKey;
                        return taggedView;

                    default:
                        return null;
                }
            }
        }

        #region Override from SmartAlbumManagerViewModel

        protected override string ContentType
        {
            get
            {
                // Video counterpart of "ContentType.Image"; this class overrides no balloon or
                // activation members.
                return "ContentType.Video";
            }
        }

      #endregion

        public override string Title
        {
            get
            {
                // Uses the same title format as the image view, filled with the videos label
                // instead.
                return string.Format(CultureInfo.CurrentCulture, Strings.IDS_BROWSING_TITLE, Strings.IDS_VIDEOS);
            }
        }

        public override ICommand CreateVirtualAlbumCommand
        {
            get
            {
                return MainView.CreateVideoAlbumCommand;
            }
        }
 
    }
}
