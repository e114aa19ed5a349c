/*
 * Playback view model: exposes controller and slider visibility, accepts a WPF rendering panel,
 * and plays an ICollectionView.
 */
using System.ComponentModel;
using System.Windows.Controls;

namespace DorleRex.Helper
{
    public interface IPlaybackViewModel
    {
        PlaybackController Controller
        {
            get;
        }

        bool IsGlobalDurationSliderVisible
        {
            get;
        }

        void SetRenderingSurfaceContainer(Panel panel);

        void Play(ICollectionView items);
    }
}
