using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Composition;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// The photos and videos shared from this library ("MainViewMode.BIUShareImageAndVideoBrowsing", which the share
    /// dialog shows in the photo library after a share): the shares, then the files of the one opened.
    /// </summary>
    [ExportViewModel("MainViewMode.BIUShareImageAndVideoBrowsing")]
    public class BIUShareImageAndVideoViewModel : BIUShareViewModelBase
    {
        protected override ShareKind GetShareKind()
        {
            return ShareKind.Medias;
        }

        public override void DefaultAction()
        {
            if (SwitchToDetailViewCommand.CanExecute(null))
            {
                SwitchToDetailViewCommand.Execute(null);
            }
        }
    }

    /// <summary>
    /// The photo and video libraries' header selector of the shared photos and videos, offered while sharing is
    /// enabled.
    /// </summary>
    public class BIUShareImageAndVideoBrowsingViewModeSelector : IViewModeSelector
    {
        public string Title
        {
            get { return Elnolin.Sdk.Resources.Strings.IDS_SEND_IT_SENT; }
        }

        public object ViewMode
        {
            get { return "MainViewMode.BIUShareImageAndVideoBrowsing"; }
        }

        public object ItemContext
        {
            get { return null; }
        }

        public bool IsEnabled
        {
            get { return BIUShareViewModel.IsEnabled; }
        }
    }
}
