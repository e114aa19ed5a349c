using Elnolin.Sdk.Helper;

namespace Elnolin.Sdk.ViewModels
{
    /// <summary>
    /// Base of the main views that browse library items in groups: the grouping mode of the items.
    /// </summary>
    public abstract class MainBrowsingViewModelBase : MainViewModelBase
    {
        private MediaItemGroupingMode mediaItemGroupingMode;

        public MediaItemGroupingMode MediaItemGroupingMode
        {
            get { return mediaItemGroupingMode; }
            set
            {
                if (mediaItemGroupingMode != value)
                {
                    mediaItemGroupingMode = value;
                    ReportPropertyChanged(nameof(MediaItemGroupingMode));
                }
            }
        }
    }
}
