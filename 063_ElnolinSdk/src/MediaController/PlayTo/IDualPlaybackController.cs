/*
 * A factory that gets a named controller for a main view model, and a controller that plays either
 * locally or on a PlayTo device. SwitchToDevice takes an ISwitchingContext, which holds the device
 * item and the IPlaybackControllerState from before the switch, while IsSwitching and
 * SwitchingToItem describe a switch in progress. TryGetCurrentState and the two
 * IPlaybackController properties expose the players, and INotifyPropertyChanged lets views follow
 * these values.
 */
namespace MediaController.PlayTo
{
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using Elnolin.Helper;
    using Elnolin.Sdk.Helper;
    using Elnolin.Sdk.ViewModels;

    public interface IDualPlaybackControllerFactory
    {
        IDualPlaybackController Get(string name, MainViewModelBase parent);
    }

    public interface IDualPlaybackController : INotifyPropertyChanged
    {
        IPlayToDeviceItem CurrentDevice { get; }

        void SwitchToDevice(ISwitchingContext item);
        
        bool IsSwitching { get; }

        bool IsErrorMessageShown { get; }

        IPlayToDeviceItem SwitchingToItem { get; }

        bool CurrentIsLocal { get; }

        /// <summary>
        /// Gets a name for the current device.
        /// </summary>
        string CurrentDeviceName { get; }

        IPlaybackControllerState TryGetCurrentState(bool shallSave);

        IPlaybackController CurrentPlaybackController { get; }

        IPlaybackController LocalPlaybackController { get; }

        void HandleCannotSwitchToDevice(IPlayToDeviceItem device);

        void Play(IEnumerable items);

        void Play();

        bool IsShuffleActive { get; set; }

        PlaylistRepeatMode RepeatMode { get; set; }

        void MoveRenderingSurfaceTo(System.Windows.Controls.Panel panel);

        void EnqueueCommand(IWaitForControllerAndInvokeCommand<IDualPlaybackController> command);
    }
}
