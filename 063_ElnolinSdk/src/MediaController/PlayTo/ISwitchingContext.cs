namespace MediaController.PlayTo
{
    public interface ISwitchingContext : IPlayToDeviceItem
    {   
        /// <summary>
        /// Gets a value indicating if the device selection
        /// is related to the current viewmodel.
        /// </summary>
        bool IsCurrentViewModel { get; }

        /// <summary>
        /// If the switching command was stopped, nothing should be done with State.
        /// </summary>
        bool IsSwitchingCommandStopped { get; }
        
        /// <summary>
        /// Gets the playback controller state before switching.
        /// </summary>
        IPlaybackControllerState State { get; }
    }
}
