using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Composition;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// The music shared from this library ("MainViewMode.BIUShareMusicBrowsing", which the share
    /// dialog shows in the music screen after a share): the shares, then the songs of the one opened.
    /// </summary>
    [ExportViewModel("MainViewMode.BIUShareMusicBrowsing")]
    public class BIUShareMusicViewModel : BIUShareViewModelBase
    {
        protected override ShareKind GetShareKind()
        {
            return ShareKind.Musics;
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
    /// The music screen's header selector of the shared music, offered while sharing is
    /// enabled.
    /// </summary>
    public class BIUShareMusicBrowsingViewModeSelector : IViewModeSelector
    {
        public string Title
        {
            get { return Elnolin.Sdk.Resources.Strings.IDS_SEND_IT_SENT; }
        }

        public object ViewMode
        {
            get { return "MainViewMode.BIUShareMusicBrowsing"; }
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
