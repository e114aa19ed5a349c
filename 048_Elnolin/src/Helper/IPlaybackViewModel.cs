using System.ComponentModel;
using System.Windows.Controls;

namespace Elnolin.Helper
{
    /// <summary>
    /// A view model that plays media through a playback controller. The rendering container must be
    /// set before Play, so video has a surface to draw on.
    /// </summary>
    public interface IPlaybackViewModel
    {
        PlaybackController Controller { get; }

        bool IsGlobalDurationSliderVisible { get; }

        void SetRenderingSurfaceContainer(Panel panel);

        void Play();

        void Play(ICollectionView items);
    }
}
