using Ellemex.Recode.Encoding;
using Ellemex.Recode.Helper;
using Ellemex.Recode.ViewModels;
using NMPlaybackComponentLib;
using System;
using System.Collections.Generic;

namespace Ellemex.Recode.MediaPlaybackControllers
{
  /// <summary>
  /// Controller class for playing back BluRay media.
  /// </summary>
  public sealed class BDPlaybackController : GenericPlaybackController
  {
    private BDPlaybackVM _bdPlaybackVM;

    private TimeSpan _position = TimeSpan.Zero;

    public BDPlaybackController(BDPlaybackVM bdPlaybackVM, RenderingTargetType renderingType = RenderingTargetType.WinHandle) :
        base(renderingType)
    {
      _bdPlaybackVM = bdPlaybackVM;
    }

    /// <summary>
    /// Cycle for enabling 4x ff / rew like an old DVD-Player.
    /// </summary>
    protected override IEnumerable<double> SpeedCycle => new double[] { -3, 1, 3 };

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

      // Resumes without rebuilding the player only when the paused source is the current item.
      // Otherwise a new playback starts with fresh title, angle and audio selection.
      if (IsPaused && currentSource == CurrentItem)
      {
        MediaPlayer.Play();
      }
      else
      {
        UriWithSetupCallback.OnPlayerSetup setupCallback = (mediaPlayer) =>
        {
          //Announce the object we expect to play back.
          mediaPlayer.RunSetupInterface<INMPCBDItemSelector>((bdItemSelector) =>
          {
            PttBdTitle currentTitle = CurrentlyPlayingTitle as PttBdTitle;
            if (currentTitle != null)
            {
              // if current is angle, select title and angle
              if (currentTitle is PttBdAngle)
              {
                bdItemSelector.SelectTitle = (currentTitle.Parent as PttBdItem).InternalIndex;
                bdItemSelector.SelectAngle = currentTitle.InternalIndex;
              }
              else
              {
                bdItemSelector.SelectTitle = currentTitle.InternalIndex;
              bdItemSelector.SelectAngle = 0;
              }
            }
            else
            {
              // A DVD title by its place among the disc's titles; anything else plays the first.
              bdItemSelector.SelectTitle = Math.Max(0, _bdPlaybackVM.Titles.IndexOf(CurrentlyPlayingTitle as PttDvdTitle));
              bdItemSelector.SelectAngle = 0;
            }
            // The audio stream is set at setup time, so changing it later needs a restart (see
            // ChangeAudioTrack).
            bdItemSelector.SelectAudioStream = _currentAudioIndex;
          });
        };
        UriWithSetupCallback setupUri = new UriWithSetupCallback(currentSource.Uri.LocalPath, setupCallback, null);
        // A missing job view model or a non-bool IsEditMode counts as not in edit mode.
        bool isEditMode = ((Locator.Instance.MasterVM.CurrentJobViewModel as MediaContentJobVM)?.PlaybackVM.IsEditMode).GetValueOrDefault(false);
        
        // Playback starts from _position, which is zero except during the audio-track restart.
        MediaPlayer.Play(setupUri, "NMPC.SourceType.BDAV..{A79A4831-AD4B-4974-98B0-36F6A248B85C}", _position, StartPaused, rotate, isEditMode, true);
      }
    }

    protected override void ShiftTitle(bool shiftToNext)
    {
      _bdPlaybackVM.ShiftTitle(shiftToNext);
    }

    protected override void ChangeAudioTrack()
    {
      if (CurrentAudioTrack != null)
      {
        _currentAudioIndex = CurrentAudioTrack.InternalIndex;
        // The audio track can only be set at player setup, so the player is stopped and restarted
        // at the saved position. _position is then reset so that later plays start from the
        // beginning.
        if (IsPaused || IsPlaying)
        {
          _position = Position;
          Stop();
          Play();
          _position = TimeSpan.Zero;
        }
      }
    }
  }
}
