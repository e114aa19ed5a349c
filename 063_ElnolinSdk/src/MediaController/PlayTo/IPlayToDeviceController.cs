namespace MediaController.PlayTo
{
    using Ellemex.MediaLibrary;
    using Elnolin.Sdk.Helper;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Interface for a controller to control the playback on a paired device.
    /// </summary>
    public interface IPlayToDeviceController : IPlayToDeviceState, IPlayToClientDeviceCapabilities
    {
        /// <summary>
        /// This is the name to show in the UI. DeviceId is used for lookups.
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// Notifies of changes regarding playback state.
        /// </summary>
        event EventHandler<DLNAPlaybackStateEventArgs> PlaybackStateChanged;
 
        /// <summary>
        /// CurrentUriChanged is raised when the device reports a different URI, for example when
        /// the playlist moves on.
        /// </summary>
        event EventHandler<DLNACurrentUriChangedEventArgs> CurrentUriChanged;

        /// <summary>
        /// Notifies if the play to controller encountered an error.
        /// </summary>
        event EventHandler<DLNAPlayToErrorEventArgs> ErrorHappened;

        /// <summary>
        /// Notifies that the autodetection played to a different device again.
        /// This is intended to have no other function than to re-introduce play to again, if it got frozen or crashed.
        /// </summary>
        event EventHandler<EventArgs> AutoDetectPlayedAgain;

        /// <summary>
        /// Gets the id of the device.
        /// </summary>
        string DeviceId { get; }

        void Play();

        /// <summary>
        /// The index refers to the list given to SetPlaylist or CreatePlaylistFile.
        /// </summary>
        void PlayPlaylistItem(int index);

        void Stop();

        void Exit();

        void Pause();

        void Seek(TimeSpan newPosition);

        void SetSpeed(double speed);

        /// <summary>
        /// This only works when CanSetVolume is true, and the value follows the scale of Volume.
        /// </summary>
        void SetVolume(double volume);

        void SetMute(bool mute);

        void Previous();

        void Next();

        /// <summary>
        /// The play mode is passed as a plain string, so the device must understand the value
        /// given.
        /// </summary>
        void SetPlayMode(string playMode);

        /// <summary>
        /// Enqueues a single file to the device.
        /// </summary>
        /// <param name="localFileUri">
        /// The file to be enqueued.
        /// The Uri may not contain spaces. All spaces have to be replaced either with the '+' character or with '%20'.
        /// </param>
        /// <param name="numberOfAttempts">
        /// The number of attempts to be made in case of errors.
        /// </param>
        /// <returns>
        /// true, if the file was enqueued.
        /// false otherwise.
        /// </returns>
        bool SetFileUri(Uri localFileUri, int numberOfAttempts);

        /// <summary>
        /// Enqueues a list of files to the device.
        /// </summary>
        /// <param name="localFileUris">
        /// The list of files to be enqueued.
        /// </param>
        /// <param name="numberOfAttempts">
        /// The number of attempts to be made in case of errors.
        /// </param>
        /// <returns>
        /// true, if the files where enqueued.
        /// false otherwise.
        /// </returns>
        bool SetPlaylist(IEnumerable<System.Uri> localFileUris, int numberOfAttempts);

        /// <summary>
        /// Enqueues a timeline document (slideshow).
        /// </summary>
        /// <param name="timeline">
        /// The timeline document.
        /// </param>
        /// <param name="name">
        /// The name to be shown for the data beeing enqueued.
        /// </param>
        /// <returns>
        /// true, if the timeline document was enqueued.
        /// false otherwise.
        /// </returns>
        bool SetTimeline(object timeline, string name);

        /// <summary>
        /// Executes a command.
        /// </summary>
        /// <param name="command">
        /// The command to be executed.
        /// </param>
        void Execute(IControllerCommand<IPlayToDeviceController> command);

        /// <summary>
        /// currentIndex points into mediaItems and picks the item that plays first.
        /// </summary>
        void CreatePlaylistFile(IEnumerable<IUIMediaItem> mediaItems, int currentIndex);

        bool IsTerminate { get; set; }

        bool IsLimited { get; set; }

        /// <summary>
        /// These flags can be set from outside and change the controller's state. Set them on
        /// purpose only.
        /// </summary>
        bool IsLicenseChecking { get; set; }
    }
}
