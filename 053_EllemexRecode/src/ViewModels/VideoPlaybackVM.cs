/*
 * Playback view model for video sources: it builds the title list from the media source, keeps the
 * controller's current title in step, and goes back to a stored view when playback ends. Job
 * property changes are not acted on here.
 */
using System.ComponentModel;
using System.Linq;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.Encoding;
using Ellemex.Recode.Helper;
using Ellemex.Recode.MediaPlaybackControllers;

namespace Ellemex.Recode.ViewModels
{
	public sealed class VideoPlaybackVM : MasterPlaybackVM
	{
		public string ViewModeToReturnTo { get; set; }

		public override GenericPlaybackController CreateVideoPlaybackController(RenderingTargetType renderingType)
		{
			return new VideoPlaybackController(renderingType);
		}

		protected override void OnPlaybackDone(bool accept)
		{
			base.OnPlaybackDone(accept);
			// ViewModeToReturnTo names the view to go back to, so it must be set before playback
			// ends.
			Locator.Instance.MasterVM.TrySelectView(ViewModeToReturnTo);
		}

		protected override void CurrentlyPlayingTitleChanged()
		{
			base.Controller.CurrentlyPlayingTitle = CurrentlyPlayingTitle;
			ReportPropertyChanged("Title");
		}

		protected override void CurrentJobPropertyChangedHandler(object sender, PropertyChangedEventArgs e)
		{
		}

		protected override void MediaSourceChanged()
		{
			base.Titles.Clear();
			if (base.MediaSource != null)
			{
				// Only immediate children that are stream containers become titles, and the first
				// becomes current; a null source leaves the list empty.
				base.Titles = new System.Collections.ObjectModel.ObservableCollection<PttItem>((from a in base.MediaSource.ImmediateChildren()
					where a is IStreamContainer
					select a as PttItem).ToList());
				base.CurrentlyPlayingTitle = base.Titles.FirstOrDefault();
				ReportPropertyChanged("Title");
			}
		}
	}
}
