/*
 * Exposes a single QuickSlideshowCommand for binding.
 */
using System.Windows.Input;

namespace Elnolin.Sdk.ViewModels
{
    public interface IQuickSlideshowPlayer
    {
        ICommand QuickSlideshowCommand { get; }
    }
}
