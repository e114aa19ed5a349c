/*
 * Switching request passed to SwitchToDevice. It copies the target device through the
 * PlayToDeviceItem base constructor and adds whether the requesting view model is current, plus a
 * playback state, for which PlayToViewModel passes null.
 */
namespace Elnolin.Sdk.ViewModels
{
    using MediaController.PlayTo;
    using Ellemex.Framework.SmmBasics.Helper;
    using Elnolin.Sdk.Helper;

    public class SwitchingContext : PlayToDeviceItem, ISwitchingContext
    {
        public SwitchingContext(IPlayToDeviceItem playToDevice, bool isCurrentViewModel, IPlaybackControllerState state) : base(playToDevice)
        {
            IsCurrentViewModel = isCurrentViewModel;
            State = state;
        }

        public bool IsCurrentViewModel { get; private set; }

        public bool IsSwitchingCommandStopped { get; private set; }

        public IPlaybackControllerState State { get; private set; }

        public override string ToString()
        {
            return base.ToString() + " State:" + DebugHelper.DebugString(State);
        }
    }
}
