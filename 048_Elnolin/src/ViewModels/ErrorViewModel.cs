using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// The playback error a playback screen shows over the video (its LastError; null while there is none).
    /// </summary>
    public class ErrorViewModel : ViewModelBase
    {
    }
}
