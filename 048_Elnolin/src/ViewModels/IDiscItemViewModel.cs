/*
 * Contract for a disc entry: its device path, disc information, media item, an eject command and a
 * default action.
 */
using Elnolin.Helper;
using System.Windows.Input;

namespace Elnolin.ViewModels
{
    public interface IDiscItemViewModel
    {
        string DevicePath { get; set; }
        DiscInfo DiscInfo { get; set; }
        DiscMediaItem Item { get; set; }
        ICommand EjectDiscCommand { get; }
        void DefaultAction();
    }
}
