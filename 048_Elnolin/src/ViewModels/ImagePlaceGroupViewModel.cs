/*
 * Adapts the shared image/video place-group browsing view model to photos by supplying the image
 * content-type key and a localized title, and it drives the export-image balloon tip. Activation
 * shows the tip only while IsShowBalloonForImage is set. Deactivating or closing the balloon
 * clears that flag.
 */
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Resources;
using System.ComponentModel.Composition;
using System.Globalization;

namespace Elnolin.ViewModels
{
    [Export]
    [ExportViewModel("MainViewMode.ImagePlaceGroupBrowsing")]
    public class ImagePlaceGroupViewModel : ImageVideoPlaceGroupViewModel
    {
        protected override string ContentType
        {
            get { return "ContentType.Image"; }
        }

        public override string Title
        {
            get { return string.Format(CultureInfo.CurrentCulture, Strings.IDS_BROWSING_TITLE, Strings.IDS_PHOTOS); }
        }

        protected override void OnActivated()
        {
            base.OnActivated();

            if (IsShowBalloonForImage)
            {
                this.IsExportImageBalloonTipVisible = true;
            }
        }

        protected override void OnDeactivated()
        {
            base.OnDeactivated();

            // Clearing the flag here keeps the next activation from showing the tip again unless
            // the flag is set again.
            IsShowBalloonForImage = false;
            this.IsExportImageBalloonTipVisible = false;
        }

        public override bool IsBalloonWindowClosed
        {
            get
            {
                return base.IsBalloonWindowClosed;
            }
            set
            {
                // Unchanged values skip both the change notification and the flag reset.
                if (base.IsBalloonWindowClosed != value)
                {
                    base.IsBalloonWindowClosed = value;
                    ReportPropertyChanged("IsBalloonWindowClosed");

                    // Only closing clears the flag; reopening (false) leaves it as is.
                    if (value)
                    {
                        this.IsShowBalloonForImage = false;
                    }
                }
            }
        }
    }
}
