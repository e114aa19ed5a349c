/*
 * Derived classes supply the local and remote controllers and say whether the content needs a
 * rendering surface. The base makes the local controller lazily and keeps it for switches back.
 * Public commands are wrapped and handed to the command queue, which calls back into
 * SwitchToDeviceByQueue and the wait methods. Those methods poll every 50 ms against the switching
 * flag and the current device. Controller swaps and state reads go through
 * PlaybackController.InvokeInUIThread, and the four handler fields are attached to whichever
 * controller is current.
 */
using System;
using System.Collections;
using System.Linq;
using System.Threading;
using System.Windows.Controls;
using Ellemex.Framework.MediaLibrary.Helper;
using Elnolin.Features.Playback;
using Elnolin.Helper.PlayTo;
using Elnolin.Sdk;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;
using MediaController.PlayTo;

namespace Elnolin.Helper
{
    /// <summary>
    /// Plays on this computer or on a play-to device: holds the local playback controller and,
    /// after a switch, the controller of the chosen device. Switches and the commands that need the
    /// current controller run one after the other on a command queue; a command waits until a
    /// switch has ended. On a switch the playback state and the event subscribers move to the new
    /// controller, which continues where the old one was.
    /// </summary>
    public abstract class DualPlaybackController : ViewModelBase, IDualPlaybackController
    {
        /// <summary>
        /// The longest wait for a finished switch when no timeout is given, and the fixed wait for
        /// a rendering surface.
        /// </summary>
        private static readonly TimeSpan DefaultWaitTimeout = TimeSpan.FromSeconds(30);

        private readonly DualPlaybackControllerCommandQueue commandQueue;
        /// <summary>
        /// Guards writes of currentDevice in a switch and the reads in IsReadyFor.
        /// </summary>
        private readonly object switchGuard = new object();
        private PlaybackController localPlaybackController;
        private PlaybackController currentPlaybackController;
        /// <summary>
        /// Playback starts on this computer.
        /// </summary>
        private IPlayToDeviceItem currentDevice = PlayToDeviceItem.Local;
        private IPlayToDeviceItem switchingToItem;
        private bool isSwitching;
        private bool isErrorMessageShown;
        /// <summary>
        /// The last panel given to MoveRenderingSurfaceTo; stored at once so
        /// WaitForRenderingSurfaceIfNeeded sees it before the queued move has run.
        /// </summary>
        private Panel renderingPanel;

        /// <summary>
        /// Outside handlers attached to the current controller; kept here so they can be detached
        /// again and moved to the next controller.
        /// </summary>
        private EventHandler<EventArgs> stateChanged;
        private EventHandler<PlaybackFailedEventArgs> playbackFailed;
        private EventHandler<EventArgs> lastItemFinished;
        private EventHandler<EventArgs> startPlayback;

        protected DualPlaybackController(string name, EventHandler<EventArgs> stateChanged,
            EventHandler<PlaybackFailedEventArgs> playbackFailed, EventHandler<EventArgs> lastItemFinished,
            EventHandler<EventArgs> startPlayback)
        {
            // The handlers are only stored here; they are attached when the current controller is
            // first made.
            this.Name = name;
            this.stateChanged = stateChanged;
            this.playbackFailed = playbackFailed;
            this.lastItemFinished = lastItemFinished;
            this.startPlayback = startPlayback;
            this.commandQueue = new DualPlaybackControllerCommandQueue(this, () => this.Name);
        }

        /// <summary>
        /// The name of this controller; the names of its controllers start with it.
        /// </summary>
        protected string Name { get; private set; }

        /// <summary>
        /// True when the played content needs a surface to show its picture (video, images).
        /// </summary>
        protected abstract bool IsNeedingRenderingSurface { get; }

        /// <summary>
        /// When set, a switch to a device does not take over the local playback (the caller plays
        /// on the device itself); cleared by the next switch.
        /// </summary>
        public bool IsPreventActivateController { get; set; }

        protected abstract PlaybackController CreateRemotePlaybackController(IPlayToDeviceItem item, IPlayToDeviceController playToDeviceController);

        protected abstract PlaybackController CreateLocalPlaybackController();

        /// <summary>
        /// True for the states in which playback is carried over to the device switched to: playing,
        /// paused or about to play.
        /// </summary>
        protected virtual bool IsPlayingOrSimilar(MediaPlayerState state)
        {
            // Idle, stopped, finished or failed playback is not carried over.
            return state == MediaPlayerState.Playing || state == MediaPlayerState.Paused || state == MediaPlayerState.Pausing
                || state == MediaPlayerState.Opening || state == MediaPlayerState.Loading;
        }

        /// <summary>
        /// Replaces the handlers that follow the current controller.
        /// </summary>
        public void SetCallbacks(EventHandler<EventArgs> stateChanged, EventHandler<PlaybackFailedEventArgs> playbackFailed,
            EventHandler<EventArgs> lastItemFinished, EventHandler<EventArgs> startPlayback)
        {
            // Detaching has to use the old handler fields, since removing a delegate needs the
            // same one that was added. With no current controller both calls do nothing, and the
            // new handlers are attached on first access.
            var current = this.currentPlaybackController;
            this.Detach(current);
            this.stateChanged = stateChanged;
            this.playbackFailed = playbackFailed;
            this.lastItemFinished = lastItemFinished;
            this.startPlayback = startPlayback;
            this.Attach(current);
        }

        #region IDualPlaybackController

        public IPlayToDeviceItem CurrentDevice
        {
            get { return this.currentDevice; }
        }

        public bool IsSwitching
        {
            get
            {
                return this.isSwitching;
            }
            private set
            {
                // PropertyChanged is raised only on a real change.
                if (this.isSwitching != value)
                {
                    this.isSwitching = value;
                    this.ReportPropertyChanged(nameof(IsSwitching));
                }
            }
        }

        public bool IsErrorMessageShown
        {
            get
            {
                return this.isErrorMessageShown;
            }
            protected set
            {
                if (this.isErrorMessageShown != value)
                {
                    this.isErrorMessageShown = value;
                    this.ReportPropertyChanged(nameof(IsErrorMessageShown));
                }
            }
        }

        public IPlayToDeviceItem SwitchingToItem
        {
            get
            {
                return this.switchingToItem;
            }
            private set
            {
                // Unlike IsSwitching, PropertyChanged is raised on every set, even with the same
                // value.
                this.switchingToItem = value;
                this.ReportPropertyChanged(nameof(SwitchingToItem));
            }
        }

        public bool CurrentIsLocal
        {
            // A null device counts as local.
            get { return this.currentDevice == null || this.currentDevice.IsLocal; }
        }

        public string CurrentDeviceName
        {
            get { return this.currentDevice != null ? this.currentDevice.Name : string.Empty; }
        }

        public IPlaybackController CurrentPlaybackController
        {
            get
            {
                // The first read makes the local controller current and attaches the handlers;
                // later reads return the stored controller.
                if (this.currentPlaybackController == null)
                {
                    this.currentPlaybackController = this.LocalPlaybackControllerInner;
                    this.Attach(this.currentPlaybackController);
                }

                return this.currentPlaybackController;
            }
        }

        public IPlaybackController LocalPlaybackController
        {
            get { return this.LocalPlaybackControllerInner; }
        }

        public bool IsShuffleActive
        {
            get
            {
                // The getter reads the controller directly, while the setter is queued. A read
                // right after a set may still give the old value, until the queued command has run
                // and raised PropertyChanged.
                var controller = this.CurrentPlaybackController as PlaybackController;
                return controller != null && controller.IsShuffleActive;
            }
            set
            {
                this.commandQueue.Enqueue(new IsShuffleActiveCommand(() =>
                {
                    ((PlaybackController)this.CurrentPlaybackController).IsShuffleActive = value;
                    this.ReportPropertyChanged(nameof(IsShuffleActive));
                }));
            }
        }

        public PlaylistRepeatMode RepeatMode
        {
            get
            {
                var controller = this.CurrentPlaybackController as PlaybackController;
                return controller != null ? controller.RepeatMode : PlaylistRepeatMode.None;
            }
            set
            {
                this.commandQueue.Enqueue(new RepeatModeCommand(() =>
                {
                    ((PlaybackController)this.CurrentPlaybackController).RepeatMode = value;
                    this.ReportPropertyChanged(nameof(RepeatMode));
                }));
            }
        }

        public void SwitchToDevice(ISwitchingContext item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }

            // IsSwitching is set when the switch runs on the queue: commands queued before it still run
            // on the current controller.
            this.SwitchingToItem = item;
            this.commandQueue.Enqueue(new SwitchToDeviceCommand(item));
        }

        public IPlaybackControllerState TryGetCurrentState(bool shallSave)
        {
            // Null until some caller has made a current controller.
            var controller = this.currentPlaybackController;
            if (controller == null)
            {
                return null;
            }

            IPlaybackControllerState state = null;
            // SaveState runs through InvokeInUIThread.
            PlaybackController.InvokeInUIThread(() => state = controller.SaveState());
            return state;
        }

        public void HandleCannotSwitchToDevice(IPlayToDeviceItem device)
        {
            MHStackTrace.Instance.TraceMessage(string.Format(System.Globalization.CultureInfo.InvariantCulture,
                "{0}: cannot switch to {1}", this.Name, device != null ? device.Name : "(null)"));
            // The switch indicators are cleared, so the UI no longer shows a switch in progress.
            this.SwitchingToItem = null;
            this.IsSwitching = false;
        }

        public void Play(IEnumerable items)
        {
            // Queued, so the items play on whichever controller is current after any earlier
            // switch has run.
            this.commandQueue.Enqueue(new PlayCommand(() => ((PlaybackController)this.CurrentPlaybackController).Play(items)));
        }

        public void Play()
        {
            this.commandQueue.Enqueue(new PlayCommand(() => ((PlaybackController)this.CurrentPlaybackController).Play()));
        }

        public void MoveRenderingSurfaceTo(Panel panel)
        {
            this.renderingPanel = panel;
            this.commandQueue.Enqueue(new MoveRenderingSurfaceToCommand(() =>
            {
                // Only a GenericPlaybackController can move its surface; other controllers keep
                // just the stored panel.
                var controller = this.CurrentPlaybackController as GenericPlaybackController;
                if (controller != null)
                {
                    controller.MoveRenderingSurfaceTo(panel);
                }
            }, panel));
        }

        public void EnqueueCommand(IWaitForControllerAndInvokeCommand<IDualPlaybackController> command)
        {
            // Only ControllerCommand<IDualPlaybackController> commands can be queued; other
            // implementations of the interface are refused.
            var controllerCommand = command as ControllerCommand<IDualPlaybackController>;
            if (controllerCommand == null)
            {
                throw new ArgumentException("The command can't be queued.", nameof(command));
            }

            this.commandQueue.Enqueue(controllerCommand);
        }

        #endregion

        /// <summary>
        /// Runs the action on the application's UI thread.
        /// </summary>
        public static void InvokeInUIThread(Action action)
        {
            PlaybackController.InvokeInUIThread(action);
        }

        #region Run by the command queue

        /// <summary>
        /// Switches to the device (on the command queue): the current controller stops, its state
        /// and event subscribers move to the device's controller, which continues the playback.
        /// </summary>
        internal void SwitchToDeviceByQueue(ISwitchingContext item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }

            try
            {
                this.SwitchingToItem = item;
                // The flag is set before the controllers change, so IsReadyFor holds waiters back
                // until the finally block clears it.
                this.IsSwitching = true;

                // Reading CurrentPlaybackController may make the local controller here when none
                // exists yet.
                var oldController = (PlaybackController)this.CurrentPlaybackController;
                // Switching to the current device, compared by DeviceId, only runs the finally
                // block.
                if (this.currentDevice != null && this.currentDevice.DeviceId == item.DeviceId)
                {
                    return;
                }

                PlaybackController newController;
                if (item.IsLocal)
                {
                    newController = this.LocalPlaybackControllerInner;
                }
                else
                {
                    // A device that no plugin reports online gives no controller, and the switch
                    // is abandoned.
                    var deviceController = FindDeviceController(item.DeviceId);
                    newController = deviceController != null ? this.CreateRemotePlaybackController(item, deviceController) : null;
                }

                if (newController == null)
                {
                    this.HandleCannotSwitchToDevice(item);
                    return;
                }

                // A state brought by the item wins; otherwise the current controller's state is
                // saved before it stops.
                var state = item.State ?? this.TryGetCurrentState(true);
                // The flag is read and cleared only past the early returns, so a switch to the
                // same device or a failed one leaves it set for the next switch.
                bool isPrevented = this.IsPreventActivateController;
                this.IsPreventActivateController = false;

                // Stopping, moving subscribers and making the new controller current run in one
                // call, with the old handlers detached before the new ones are attached.
                PlaybackController.InvokeInUIThread(() =>
                {
                    oldController.StopAndWait();
                    this.Detach(oldController);
                    // The subscribers the old controller hands out move to the new one, in
                    // addition to the handlers Attach adds.
                    newController.SetEvents(oldController.RemoveEvents());
                    this.currentPlaybackController = newController;
                    this.Attach(newController);
                });

                // The device changes only after the controller swap, so a waiter that sees the new
                // device also finds its controller current.
                lock (this.switchGuard)
                {
                    this.currentDevice = item;
                }

                // One notification per changed property: device, local flag, name and controller.
                this.ReportPropertyChanged(nameof(CurrentDevice), nameof(CurrentIsLocal), nameof(CurrentDeviceName), nameof(CurrentPlaybackController));

                // Playback is carried over only when not prevented, the saved state is active and
                // it is playing or similar; otherwise the new controller starts idle.
                if (!isPrevented && state != null && state.IsActive && this.IsPlayingOrSimilar(state.State))
                {
                    if (this.IsNeedingRenderingSurface)
                    {
                        // The surface wait is queued as its own command and runs after this switch
                        // has ended, so the switch doesn't block on it.
                        this.commandQueue.Enqueue(new WaitForRenderingSurfaceAndReadStateCommand(state));
                    }
                    else
                    {
                        PlaybackController.InvokeInUIThread(() => newController.ReadState(state));
                    }
                }
            }
            finally
            {
                // Runs on every path, including the same-device and failed switches.
                this.SwitchingToItem = null;
                this.IsSwitching = false;
            }
        }

        /// <summary>
        /// Waits (at most timeout, default 30 seconds) until no switch runs and, when a device is
        /// given, it is the current one; then runs the action on the UI thread. False when the wait
        /// ended without that.
        /// </summary>
        internal bool WaitForControllerAndInvokeInner(IPlayToDeviceItem device, Action action, TimeSpan? timeout)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }

            // With a one-second timeout, the readiness check runs about twenty times, 50 ms apart.
            var deadline = DateTime.UtcNow + (timeout ?? DefaultWaitTimeout);
            // With no device, only the end of any switch is awaited; with a device, it must also
            // be the current one.
            while (!this.IsReadyFor(device))
            {
                if (DateTime.UtcNow >= deadline)
                {
                    // On timeout the action is not run.
                    return false;
                }

                Thread.Sleep(50);
            }

            PlaybackController.InvokeInUIThread(action);
            return true;
        }

        /// <summary>
        /// Switches to the device when it isn't the current one, then runs the action as
        /// WaitForControllerAndInvokeInner does.
        /// </summary>
        internal bool ForceSwitchToDeviceAndInvokeInner(IPlayToDeviceItem device, Action action, TimeSpan? timeout)
        {
            // Only a different DeviceId triggers a switch, which runs here on the calling thread
            // instead of being queued.
            if (device != null && (this.currentDevice == null || this.currentDevice.DeviceId != device.DeviceId))
            {
                // When this switch fails, the current device stays the old one, so the wait below
                // runs until its timeout and returns false.
                this.SwitchToDeviceByQueue(new SwitchingContext(device, true, null));
            }

            return this.WaitForControllerAndInvokeInner(device, action, timeout);
        }

        /// <summary>
        /// For content that needs a rendering surface, waits (at most 30 seconds) until one was
        /// given (MoveRenderingSurfaceTo). True when the state can be read now.
        /// </summary>
        internal bool WaitForRenderingSurfaceIfNeeded(IPlaybackControllerState state, out Panel panel)
        {
            // The out value is set first, so callers also get the panel when no surface is needed.
            panel = this.renderingPanel;
            if (!this.IsNeedingRenderingSurface)
            {
                return true;
            }

            var deadline = DateTime.UtcNow + DefaultWaitTimeout;
            // The wait ends as soon as a panel arrives, or after 30 seconds.
            while (this.renderingPanel == null && DateTime.UtcNow < deadline)
            {
                Thread.Sleep(50);
            }

            panel = this.renderingPanel;
            return panel != null;
        }

        #endregion

        #region Private

        private PlaybackController LocalPlaybackControllerInner
        {
            get
            {
                // Made once and reused for every switch back to local.
                if (this.localPlaybackController == null)
                {
                    this.localPlaybackController = this.CreateLocalPlaybackController();
                }

                return this.localPlaybackController;
            }
        }

        private bool IsReadyFor(IPlayToDeviceItem device)
        {
            lock (this.switchGuard)
            {
                // Example: with no switch running and a current device whose DeviceId equals the
                // given one's, this is true; during a switch it is false for every device.
                return !this.isSwitching
                    && (device == null || (this.currentDevice != null && this.currentDevice.DeviceId == device.DeviceId));
            }
        }

        private static IPlayToDeviceController FindDeviceController(string deviceId)
        {
            var registry = CompositionHelper.Default.Container.GetExportedValueOrDefault<IPlayToPluginRegistry>();
            if (registry == null)
            {
                return null;
            }

            // The first plugin that reports the device online wins; plugins after it are not
            // asked.
            var device = registry.EnumPlugins()
                .Select(plugin => plugin.TryGetOnlineDevice(deviceId))
                .FirstOrDefault(found => found != null);
            return device != null ? device.GetPlayToController() : null;
        }

        private void Attach(PlaybackController controller)
        {
            if (controller == null)
            {
                return;
            }

            // Null handlers are skipped, so only set handlers are attached.
            if (this.stateChanged != null)
            {
                controller.StateChanged += this.stateChanged;
            }

            if (this.lastItemFinished != null)
            {
                controller.LastItemFinished += this.lastItemFinished;
            }

            if (this.startPlayback != null)
            {
                controller.StartPlayback += this.startPlayback;
            }

            // Only GenericPlaybackController has PlaybackFailed, so only such controllers report
            // failures to the handler.
            var generic = controller as GenericPlaybackController;
            if (generic != null && this.playbackFailed != null)
            {
                generic.PlaybackFailed += this.playbackFailed;
            }
        }

        private void Detach(PlaybackController controller)
        {
            if (controller == null)
            {
                return;
            }

            // The handler fields must still hold what Attach used, which is why SetCallbacks
            // detaches before replacing them.
            controller.StateChanged -= this.stateChanged;
            controller.LastItemFinished -= this.lastItemFinished;
            controller.StartPlayback -= this.startPlayback;

            var generic = controller as GenericPlaybackController;
            if (generic != null)
            {
                generic.PlaybackFailed -= this.playbackFailed;
            }
        }

        #endregion
    }
}
