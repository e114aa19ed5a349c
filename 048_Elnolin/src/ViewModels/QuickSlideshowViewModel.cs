using System.ComponentModel.Composition;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// The quick slideshow of library items (played locally or on a play-to device).
    /// </summary>
    [Export]
    public sealed class QuickSlideshowViewModel : QuickSlideshowViewModelBase
    {
        public QuickSlideshowViewModel()
            : base(new DualQuickSlideshowPlaybackControllerFactory())
        {
        }
    }
}
