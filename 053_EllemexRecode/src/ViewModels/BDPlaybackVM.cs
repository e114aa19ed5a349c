/*
 * Drives disc playback for a view: it builds the title list from the media source, keeps the
 * controller's current title and skip buttons in step with the selected title, and mirrors that
 * title into the current job's selected item and back. When the source changes, Titles is rebuilt
 * and the first stream container becomes the playing title. A title change stops the controller,
 * updates it, syncs the job selection and resumes play if it had been playing. ShiftTitle walks
 * the same Titles list to step forward or back. The controller comes from
 * CreateVideoPlaybackController, and the title handler acts only when the controller is a
 * BDPlaybackController.
 */
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.Encoding;
using Ellemex.Recode.Helper;
using Ellemex.Recode.MediaPlaybackControllers;
using Ellemex.Recode.JobManager;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace Ellemex.Recode.ViewModels
{
    public sealed class BDPlaybackVM : MasterPlaybackVM
    {
        public BDPlaybackVM()
        {
        }

        /// <summary>
        /// Null when there is no media source; otherwise the local file-system form of the source
        /// Uri.
        /// </summary>
        public string DiscPath
        {
            get
            {
                if (MediaSource == null) return null;
                return MediaSource.Uri.LocalPath;
            }
        }

        public override bool CanSelectTitles
        {
            get
            {
                return Titles != null && Titles.Count > 0;
            }
        }

        public override GenericPlaybackController CreateVideoPlaybackController( RenderingTargetType renderingType )
        {
            return new BDPlaybackController( this, renderingType );
        }

        protected override void CurrentlyPlayingTitleChanged()
        {
            var controller = Controller as BDPlaybackController;

            if (controller != null && CurrentlyPlayingTitle != null)
            {
                // Only a title that was actively playing is resumed, and resuming also needs a job
                // view model because Play sits inside that branch; a paused title is stopped and
                // stays stopped.
                var bWasPlaying = false;
                if (controller.IsPaused || controller.IsPlaying)
                {
                    bWasPlaying = controller.IsPlaying;
                    // Stop current title
                    controller.Stop();
                }

                UpdateCurrentTitle(controller);

                if( _currentJobViewModel != null )
                {
                    var mItem = ((MediaContentJobVM)_currentJobViewModel).SelectedItem as IMediaItem;
                    // The new title is written back to the job only when it differs from the job's
                    // selection, so a matching selection is not assigned again.
                    if (mItem != null && CurrentlyPlayingTitle != mItem)
                    {
                        ((MediaContentJobVM)_currentJobViewModel).SelectedItem = CurrentlyPlayingTitle;
                    }

                    if (bWasPlaying)
                    {
                        controller.Play();
                    }
                }
            }

            ReportPropertyChanged("Title");
        }
        protected override void UpdateCurrentTitle( GenericPlaybackController controller)
        {
            // Skip-next is off on the last title and skip-previous on the first; with a single
            // title both are off.
            controller.CanSkipToNextTitle = Titles.LastOrDefault() == CurrentlyPlayingTitle ? false : true;
            controller.CanSkipToPreviousTitle = Titles.FirstOrDefault() == CurrentlyPlayingTitle ? false : true;
            controller.CurrentlyPlayingTitle = CurrentlyPlayingTitle;
        }

        protected override void CurrentJobPropertyChangedHandler( object sender, PropertyChangedEventArgs e)
        {
            // Follows the job's selection, the reverse of the sync in
            // CurrentlyPlayingTitleChanged: when SelectedItem changes to a different media item,
            // that item becomes the playing title.
            if (e.PropertyName == "SelectedItem")
            {
                var mItem = ((MediaContentJobVM)_currentJobViewModel).SelectedItem as IMediaItem;
                if( mItem != null && CurrentlyPlayingTitle != mItem)
                {
                    CurrentlyPlayingTitle = mItem;
                }
            }
        }

        protected override void OnPlaybackDone( bool accept )
        {
            base.OnPlaybackDone( accept );
            Locator.Instance.MasterVM.TrySelectView(MediaSource != null && MediaSource.SourceType == MediaSourceType.DvdVideo ? MainViewMode.DiscRippingJobs : "MainViewMode.BDDiscRippingJobs");
        }

        /// <summary>
        /// Steps one title forward or back in Titles order by remembering the previous entry while
        /// scanning. With Titles A, B, C and B playing, forward stops at C because its predecessor
        /// is B, and back stops at B and picks A. At the ends nothing changes: back from A breaks
        /// with no predecessor, and forward from C never meets C as a predecessor.
        /// </summary>
        public void ShiftTitle( bool shiftToNext )
        {
            PttItem prevTitle = null;

            foreach (PttItem title in Titles)
            {
                if (!shiftToNext)
                {
                    if (title == CurrentlyPlayingTitle)
                    {
                        if(prevTitle == null)
                        {
                            break;
                        }
                        
                        CurrentlyPlayingTitle = prevTitle;
                        break;
                    }
                }
                else
                {
                    if (prevTitle == CurrentlyPlayingTitle)
                    {
                        CurrentlyPlayingTitle = title;
                        break;
                    }
                }

                prevTitle = title;
            }
        }

        protected override void MediaSourceChanged()
        {
            Titles.Clear();
            if (MediaSource!=null)
            {
                // Only descendants that are stream containers or multi-angle titles become titles,
                // and the first stream container, not necessarily the first entry, is chosen to
                // play.
                Titles =
                    new ObservableCollection<PttItem>(
                        MediaSource.Descendants().Where(a => a is IStreamContainer || a is IMultiAngleTitle).Select(a => a as PttItem));
                CurrentlyPlayingTitle = Titles.FirstOrDefault(o => o is IStreamContainer) as IStreamContainer;
            }

            // These notifications are raised whether or not a media source is present.
            ReportPropertyChanged("Title");
            ReportPropertyChanged("Titles");
            ReportPropertyChanged("CanSelectTitles");
        }

    }
}
