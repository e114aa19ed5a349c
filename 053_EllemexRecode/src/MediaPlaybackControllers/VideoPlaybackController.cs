using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.Encoding;
using Ellemex.Recode.Helper;
using Ellemex.Recode.ViewModels;
using NMPlaybackComponentLib;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ellemex.Recode.MediaPlaybackControllers
{
  /// <summary>
  /// Controller class for playing back video media.
  /// </summary>
  public sealed class VideoPlaybackController : GenericPlaybackController
  {
    public VideoPlaybackController(RenderingTargetType renderingType = RenderingTargetType.WinHandle) : 
        base(renderingType)
    {

    }

    /// <summary>
    /// Cycle for enabling 4x ff / rew like an old DVD-Player.
    /// </summary>
    protected override IEnumerable<double> SpeedCycle => new double[] { -3, 1, 3 };

    /// <summary>
    /// This playcontroller doesn't need skipbuttons which would better be replaced with ff/rew (same for DVD PC).
    /// </summary>
    public override bool AllowSkipButtons => false;

    /// <summary>
    /// Starts playback for the specified <see cref="IMediaSource"/>.
    /// </summary>
    /// <param name="item">The item to start playback for.</param>
    /// <param name="rotate">Turns the player for this video by the given amount (in degree).</param>
    public override void Play(Ellemex.Recode.CommonContracts.IMediaSource item, int rotate)
    {
      if (!SetItem(item))
      {
        return;
      }

      if (IsPaused && currentSource == CurrentItem)
      {
        MediaPlayer.Play();
      }
      else
      {
        //this delegate will be called before the actual player starts to play
        //you can use it to initialize stuff the player may need on startup, e.g. setting a language
        UriWithSetupCallback.OnPlayerSetup setUpCallback = (mediaPlayer) =>
        {
          //set language / subtitle (if any)
          if (CurrentAudioTrack != null && CurrentAudioTrack.InternalIndex > 0)
          {
            _currentAudioIndex = CurrentAudioTrack.InternalIndex;
            mediaPlayer.TrySelectVideoLanguage(_currentAudioIndex);
          }

          if (CurrentSubtitle != null)
          {
            ChangeSubtitle();
          }
        };
        bool isEditMode = ((Locator.Instance.MasterVM.CurrentJobViewModel as MediaContentJobVM)?.PlaybackVM.IsEditMode).GetValueOrDefault(false);
        UriWithSetupCallback setupUri = new UriWithSetupCallback(currentSource.Uri.LocalPath, null, setUpCallback);

        IVideoStream mainVideoStream = item.MainTitle.VideoStreams.FirstOrDefault();
        bool preferMatroska = false;
        if (mainVideoStream != null)
        {
          // The frame is compared by pixel count with 1920x1080. For example, 3840x2160 = 8294400
          // exceeds 2073600, so the flag is true.
          preferMatroska = (mainVideoStream.VideoResolution.Horizontal * mainVideoStream.VideoResolution.Vertical) > (1920 * 1080);
        }

        // This argument is true in edit mode, or when the frame is at most 1920x1080 pixels.
        MediaPlayer.Play(setupUri, "NMPC.SourceType.File..{33E82F21-E596-4dce-B21E-9E6E38DCE7A9}", Position, StartPaused, rotate, isEditMode || !preferMatroska, true);
      }
    }

    protected override void ChangeAudioTrack()
    {
      if (CurrentAudioTrack != null)
      {
        _currentAudioIndex = CurrentAudioTrack.InternalIndex;
        MediaPlayer.CallThreadSafe(t => t.BeginSelectVideoLanguage(_currentAudioIndex));
      }
    }

    protected override void ChangeSubtitle()
    {
      // Without a subtitle, -1 is passed to the player.
      int index = CurrentSubtitle != null ? CurrentSubtitle.InternalIndex : -1;
      MediaPlayer.CallThreadSafe(t => t.SelectSubtitle(index));
    }
  }
}
