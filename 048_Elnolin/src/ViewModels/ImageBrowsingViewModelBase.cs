/*
 * Specialises the shared image and video browsing view model for photos. It limits the media kinds
 * to images and uses the main view's image album command and the "Image.Timeline" last view. It
 * persists the display and sort modes under the "Main.ImageTimelineView" key. Activation shows the
 * export balloon when it is flagged and sends an analytics event chosen by folder mode.
 * Deactivation and closing the balloon clear the flag, so the balloon does not come back on the
 * next activation.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using Elnolin.Sdk.Composition;
using System.ComponentModel;
using Elnolin.Sdk.Features.LastView;
using Elnolin.Sdk.ViewModels;
using Elnolin.Sdk.Resources;
using System.ComponentModel.Composition;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Elnolin.Sdk.Attributes;
using System.Globalization;
using Elnolin.Sdk;
using Elnolin.Sdk.Helper;
using System.Windows.Controls.Primitives;
using Elnolin.Helper;
using Ellemex.License;
using System.Windows.Input;
using System.Collections;

namespace Elnolin.ViewModels
{
    public class ImageBrowsingViewModelBase : ImageVideoBrowsingViewModel, ILastViewSupport
    {
        // Gets the media kinds shown by this view.
        protected override IEnumerable<MediaKind> MediaKinds
        {
            get
            {
                // Only images are yielded, so the base browsing logic works on image items alone.
                yield return MediaKind.Image;
            }
        }

        public override System.Windows.Input.ICommand CreateVirtualAlbumCommand
        {
            get
            {
                return MainView.CreateImageAlbumCommand;
            }
        }

        /// <summary>
        /// Resolved from the container by contract name on every access; no instance is cached.
        /// </summary>
        ILastView ILastViewSupport.LastView
        {
            get
            {
                return CompositionHelper.Default.Container.GetExportedValue<ILastView>("Image.Timeline");
            }
        }

        protected override string ContentType
        {
            get
            {
                return "ContentType.Image";
            }
        }

        public override string Title
        {
            get
            {
                return string.Format(CultureInfo.CurrentCulture, Strings.IDS_BROWSING_TITLE, Strings.IDS_PHOTOS);
            }
        }
        public ICommand OpenInDuplicateManagerCommand
        {
            get
            {
                // A new command is created on each read of the property.
                return BrowsingCommands.CreateOpenInDuplicateManagerCommand(this);
            }
        }

        /// <summary>
        /// Declared as dependent on ItemsCount. Both conditions must hold, so an empty view (0
        /// items) disables the command even when the duplicate manager is installed.
        /// </summary>
        [ViewModelBase.PropertyDependencyAttribute("ItemsCount")]
        public bool IsEnableDuplicateManagerCommand
        {
            get { return ItemsCount > 0 && SolutionExplorerHelper.IsEllemexDuplicateManagerInstalled(); }
        }

        public bool IsNDMEnable
        {
            get { return LicenseHelper.GetLimitation(LicenseLimitationId.NDM_ENABLED); }
        }

        /// <summary>
        /// base.OnActivated runs first, so IsFolderBrowsingMode already reflects the folder set
        /// during activation before the analytics category is chosen.
        /// </summary>
        protected override void OnActivated()
        {
            base.OnActivated();
            if (IsShowBalloonForImage)
            {
                IsExportImageBalloonTipVisible = true;        
            }
            if (IsFolderBrowsingMode)
                GAnalyticsHelper.TrackEvent("Timeline View", new[] { "General_Folders", "Manage Photo_Folders", "Browsing photos in Timeline" });
            else
                GAnalyticsHelper.TrackEvent("Timeline View", new[] { "General_Library", "Manage Photo_Library", "Browsing photos in Timeline" });
        }

        protected override void OnDeactivated()
        {
            base.OnDeactivated();
            // Clearing the flag means a later OnActivated will not show the export balloon again.
            this.IsShowBalloonForImage = false;
            IsExportImageBalloonTipVisible = false;
        }

        #region override view mode

        /// <summary>
        /// The value is kept in KwikViewHelper rather than in a field. The setter writes only when
        /// the value differs and this view model is the main view's current content. In any other
        /// case the assignment is dropped and no change is reported.
        /// </summary>
        public override MediaItemDisplayMode MediaItemDisplayMode
        {
            get
            {
                return KwikViewHelper.Value.GetMediaItemDisplayMode("Main.ImageTimelineView");
            }

            set
            {
                if (value != KwikViewHelper.Value.GetMediaItemDisplayMode("Main.ImageTimelineView") && MainView.CurrentContentViewModel == this)
                {
                    KwikViewHelper.Value.SetMediaItemDisplayMode("Main.ImageTimelineView", value);
                    ReportPropertyChanged("MediaItemDisplayMode");
                }
            }
        }

        /// <summary>
        /// Sort mode is read from and saved to the same "Main.ImageTimelineView" key; the setter
        /// saves without comparing to the stored value.
        /// </summary>
        protected override ItemSortMode ItemSortMode
        {
            get
            {
                return SortingHelper.GetDefaultSortMode(KwikViewHelper.Value, "Main.ImageTimelineView");
            }

            set
            {
                SortingHelper.SaveDefaultSortMode(value, KwikViewHelper.Value, "Main.ImageTimelineView");
            }
        }

        /// <summary>
        /// A change is reported only when the value really changes. Setting true also clears
        /// IsShowBalloonForImage, so OnActivated will not reopen the balloon.
        /// </summary>
        public override bool IsBalloonWindowClosed
        {
            get
            {
                return base.IsBalloonWindowClosed;
            }

            set
            {
                if (base.IsBalloonWindowClosed != value)
                {
                    base.IsBalloonWindowClosed = value;
                    ReportPropertyChanged("IsBalloonWindowClosed");
                    if (value)
                    {
                        this.IsShowBalloonForImage = false;
                    }
                }
            }
        }
        #endregion
    }
}
