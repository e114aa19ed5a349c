/*
 * Tracks one burn session for a view: the target drive, the current compilation, a single running
 * action and the progress values that views bind to. Actions come from a factory built from the
 * model in the constructor; each action is expected to call ActionStarting, then ActionRuns, then
 * ActionSucceeded or ActionFailed. ActionIsRunning, CurrentAction and LastError carry that shared
 * state between the calls. Changes to the target device's disc status, the compilation's
 * properties or the action state are all routed through OnActionStateChanged, which posts
 * ActionStateChangedEvent to the dispatcher. User prompts are relayed synchronously through
 * UserInteractionEvent.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Collections.Generic;
using System.Windows;
using Ellemex.Library.Extensions;

namespace Ellemex.Framework.Burn.ViewModel
{
    /// <summary>
    /// Derives from Freezable, so it can be cloned through the Freezable clone methods. FreezeCore
    /// always reports false, so it can never be frozen.
    /// </summary>
    public class BurnContext : Freezable, IDisposable
    {
        #region Type Declarations
        /// <summary>
        /// Event args for user interaction.
        /// </summary>
        public class UserInteractionEventArgs : EventArgs
        {
            /// <summary>
            /// Gets or sets the input type.
            /// </summary>
            /// <value>An UserInteractionInputType enum value.</value>
            public UserInteractionInputType InteractionInput { get; set; }

            /// <summary>
            /// Gets or sets the interaction return.
            /// </summary>
            /// <value>An UserInteractionReturnType enum value.</value>
            public UserInteractionReturnType InteractionReturn { get; set; }

            /// <summary>
            /// Gets or sets the data used for interaction.
            /// </summary>
            /// <value>An untyped value.</value>
            public System.Object Data { get; set; }
        }
        /// <summary>
        /// Passed to ActionFinished. ActionStarting replaces the instance in LastError with a
        /// fresh, empty one at the start of each action, and whatever has been written to it since
        /// then is what finish handlers receive.
        /// </summary>
        public class ActionFinishedArgs : EventArgs
        {
            public BurnError FinalResult;
            public string FinalErrorReport;
        }

        public class ActionStartedArgs : EventArgs
        {
            public IAction StartedAction;
        }

        /// <summary>
        /// Groups the media types that are accepted, the type found in the drive and the error that
        /// caused the wait.
        /// </summary>
        public class WaitForMediaInfo
        {
            public HashSet<MediaType> ExpectedMediaTypes;
            public MediaType DetectedMediaType;
            public BurnError ReasonForWait;
        }

        /// <summary>
        /// Although it derives from EventArgs, it is stored as the value of
        /// CurrentRecorderBufferState. recorderBufferStateAvailable tells whether the two size
        /// fields carry real readings.
        /// </summary>
        public class RecorderBufferState : EventArgs
        {
            public UInt32 recorderBufferSize;
            public UInt32 recorderBufferFilled;
            public Boolean recorderBufferStateAvailable;
        }
        #endregion

        /// <summary>
        /// Appended to the target device's drive letter to build the device name in DeviceChanged,
        /// so drive 'E' is published as "E:".
        /// </summary>
        private const string VolumeSuffix = ":";

        /// <summary>
        /// Kept so that CreateInstanceCore can build a clone over the same model.
        /// </summary>
        private IBurnModel _burnModel;
        private ICompilation _compilation;

        #region Dependency Properties
        /// <summary>
        /// TargetDeviceChanged moves the disc-status listener from the old device to the new one
        /// whenever this property changes.
        /// </summary>
        public static readonly DependencyProperty TargetDeviceProperty =
            DependencyProperty.Register("TargetDevice", typeof(OpticalDevice), typeof(BurnContext),
                                     new UIPropertyMetadata(null, TargetDeviceChanged));
        /// <summary>
        /// Starts as true. Nothing shown in this class changes it.
        /// </summary>
        public static readonly DependencyProperty IsAbortableProperty =
            DependencyProperty.Register("IsAbortable", typeof(Boolean), typeof(BurnContext),
                                     new UIPropertyMetadata(true));
        public static readonly DependencyProperty BurnProgressProperty =
            DependencyProperty.Register("BurnProgress", typeof(Double), typeof(BurnContext),
                                     new UIPropertyMetadata(0.0));
        public static readonly DependencyProperty EraseProgressProperty =
            DependencyProperty.Register("EraseProgress", typeof(Double), typeof(BurnContext),
                                     new UIPropertyMetadata(0.0));
        /// <summary>
        /// This property and the other registrations without metadata start at their type's default
        /// value.
        /// </summary>
        public static readonly DependencyProperty MultiBurnProcessPhaseProperty =
            DependencyProperty.Register("MultiBurnProcessPhase", typeof(MultiBurnProcessPhase), typeof(BurnContext));
        public static readonly DependencyProperty CopyNumberProperty =
            DependencyProperty.Register("CopyNumber", typeof(uint), typeof(BurnContext));
        public static readonly DependencyProperty CurrentBurnPhaseProperty =
            DependencyProperty.Register("CurrentBurnPhase", typeof(BurnPhase), typeof(BurnContext));
        public static readonly DependencyProperty CurrentSubBurnPhaseProperty =
            DependencyProperty.Register("CurrentSubBurnPhase", typeof(SubBurnPhase), typeof(BurnContext));
        public static readonly DependencyProperty TransferSpeedProperty =
            DependencyProperty.Register("TransferSpeed", typeof(int), typeof(BurnContext),
                                     new UIPropertyMetadata(0));
        public static readonly DependencyProperty CurrentRecorderBufferStateProperty =
            DependencyProperty.Register("CurrentRecorderBufferState", typeof(RecorderBufferState), typeof(BurnContext));
        public static readonly DependencyProperty TransferItemProperty =
            DependencyProperty.Register("CurrentTransferItem", typeof(System.String), typeof(BurnContext));
        public static readonly DependencyProperty EstimatedEraseTimeProperty =
            DependencyProperty.Register("EstimatedEraseTime", typeof(uint), typeof(BurnContext));
        #endregion

        #region Events
        public delegate void ActionStateChangedEventHandler(object sender, EventArgs e);
        public event ActionStateChangedEventHandler ActionStateChangedEvent;
        public delegate void UserInteractionEventHandler(object sender, UserInteractionEventArgs e);
        public event BurnContext.UserInteractionEventHandler UserInteractionEvent;
        public delegate void ActionStartedHandler(object sender, ActionStartedArgs args);
        public event ActionStartedHandler ActionStarted;
        public delegate void ActionFinishedHandler(object sender, ActionFinishedArgs args);
        public event ActionFinishedHandler ActionFinished;
        #endregion

        #region Public Properties
        /// <summary>
        /// Static, so every subscriber hears erase starts from every BurnContext. It is raised from
        /// ActionStarting only when ActionStarted also has subscribers.
        /// </summary>
        public static event EventHandler<PublishDeviceChangedEventArgs> DeviceChanged;

        public IActionFactory Actions
        {
            get;
            private set;
        }
        /// <summary>
        /// Changed only by ActionStarting, ActionFailed and ActionSucceeded. While it is true,
        /// ActionStarting refuses a second action.
        /// </summary>
        bool _ActionIsRunning;
        public bool ActionIsRunning
        {
            get
            {
                return _ActionIsRunning;
            }

            private set
            {
                _ActionIsRunning = value;
            }
        }

        /// <summary>
        /// Not cleared when an action finishes, so after completion it still refers to the last
        /// action.
        /// </summary>
        public IAction CurrentAction { get; set; }

        public bool FullErase { get; set; }

        public BurnContext.ActionFinishedArgs LastError { get; set; }

        public Boolean AutomaticUserInteractionOnWrongMedia { get; set; }

        /// <summary>
        /// The setter detaches the handler from the old compilation before attaching it to the new
        /// one, so only the current compilation triggers action-state updates. Null is allowed and
        /// simply leaves nothing attached.
        /// </summary>
        public ICompilation Compilation
        {
            get { return _compilation; }
            set
            {
                if (_compilation != null)
                {
                    _compilation.PropertyChanged -= CompilationPropertyChangedEventHandler;
                }
                _compilation = value;
                if (_compilation != null)
                {
                    _compilation.PropertyChanged += CompilationPropertyChangedEventHandler;
                }
            }
        }

        public string ImageRecorderFileName
        {
            // Each read raises a SelectImageFile user interaction, which runs synchronously. The
            // handler must put a non-empty string into the Data value. If the result is null or
            // empty, an InvalidOperationException is thrown, and data of another type fails the
            // string cast.
            get
            {
                String fileName = "";

                Object imageRecorderInfoUserInputParameters = fileName;
                OnUserInteraction(UserInteractionInputType.SelectImageFile, ref imageRecorderInfoUserInputParameters);
                fileName = (String)imageRecorderInfoUserInputParameters;

                if (string.IsNullOrEmpty(fileName))
                {
                    throw new InvalidOperationException("The RetrieveImageRecorderInfo event MUST be handled!");
                }
                return fileName;
            }
        }

        #region Dependency properties
        public OpticalDevice TargetDevice
        {
            get
            {
                return (OpticalDevice)GetValue(TargetDeviceProperty);
            }

            set
            {
                SetValue(TargetDeviceProperty, value);
            }
        }

        public Boolean IsAbortable
        {
            get
            {
                return (Boolean)GetValue(IsAbortableProperty);
            }
            set
            {
                SetValue(IsAbortableProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the burn progress.
        /// 
        /// <para>The burn progress only works with AnalyzeAndBurnAction and AnalyzeAndMultiBurnAction.</para>
        /// </summary>
        /// <value>The total burn progress.</value>
        public Double BurnProgress
        {
            get
            {
                return (Double)GetValue(BurnProgressProperty);
            }
            set
            {
                SetValue(BurnProgressProperty, value);
            }
        }

        public Double EraseProgress
        {
            get
            {
                return (Double)GetValue(EraseProgressProperty);
            }
            set
            {
                SetValue(EraseProgressProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the multi burn status.
        /// 
        /// <para>The multi burn status only works with AnalyzeAndMultiBurnAction.</para>
        /// </summary>
        /// <value>The current multi burn status.</value>
        public MultiBurnProcessPhase MultiBurnProcessPhase
        {
            get
            {
                return (MultiBurnProcessPhase)GetValue(MultiBurnProcessPhaseProperty);
            }
            set
            {
                SetValue(MultiBurnProcessPhaseProperty, value);
            }
        }

        public uint CopyNumber
        {
            get
            {
                return (uint)GetValue(CopyNumberProperty);
            }
            set
            {
                SetValue(CopyNumberProperty, value);
            }
        }

        public BurnPhase CurrentBurnPhase
        {
            get
            {
                return (BurnPhase)GetValue(CurrentBurnPhaseProperty);
            }
            set
            {
                SetValue(CurrentBurnPhaseProperty, value);
            }
        }
        
        public SubBurnPhase CurrentSubBurnPhase
        {
            get
            {
                return (SubBurnPhase)GetValue(CurrentSubBurnPhaseProperty);
            }
            set
            {
                SetValue(CurrentSubBurnPhaseProperty, value);
            }
        }
        
        public Int32 TransferSpeed
        {
            get
            {
                return (int)GetValue(TransferSpeedProperty);
            }
            set
            {
                SetValue(TransferSpeedProperty, value);
            }
        }

        public RecorderBufferState CurrentRecorderBufferState
        {
            get
            {
                return (RecorderBufferState)GetValue(CurrentRecorderBufferStateProperty);
            }
            set
            {
                SetValue(CurrentRecorderBufferStateProperty, value);
            }
        }

        public String TransferItem
        {
            get
            {
                return (String)GetValue(TransferItemProperty);
            }
            set
            {
                SetValue(TransferItemProperty, value);
            }
        }

        public uint EstimatedEraseTime
        {
            get
            {
                return (uint)GetValue(EstimatedEraseTimeProperty);
            }
            set
            {
                SetValue(EstimatedEraseTimeProperty, value);
            }
        }
        #endregion

        #endregion

        #region IDisposable members
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        /// <summary>
        /// Creates a new BurnContext instance.
        /// </summary>
        /// <param name="model">The BurnModel instance.</param>
        /// <exception cref="ArgumentNullException">When no BurnModel instance is given.</exception>
        public BurnContext(IBurnModel model)
        {
            // A null model is rejected before any field is set.
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }

            _burnModel = model;
            ActionIsRunning = false;
            // The factory receives this context, and Dispose later disposes its Burn, Erase and
            // Eject actions.
            this.Actions = model.ActionFactoryFactory.CreateActionFactory(this);
        }

        /// <summary>
        /// Returns false, changing nothing, while another action runs. Otherwise it marks the
        /// action as running, records it and resets LastError, then raises ActionStarted.
        /// </summary>
        public bool ActionStarting(IAction action)
        {
            if (ActionIsRunning)
            {
                return false;
            }

            ActionIsRunning = true;
            CurrentAction = action;
            LastError = new ActionFinishedArgs();

            if (this.ActionStarted != null)
            {
                ActionStartedArgs args = new BurnContext.ActionStartedArgs();
                args.StartedAction = this.CurrentAction;
                this.ActionStarted(this, args);

                // For an erase, the target drive is published as offline. TargetDevice must be set
                // at this point, because its DriveLetter is read here.
                if (CurrentAction != null && CurrentAction.ActionType == ActionType.Erase && DeviceChanged != null)
                {
                    var e = new PublishDeviceChangedEventArgs()
                    {
                        DeviceName = TargetDevice.DriveLetter + VolumeSuffix,
                        IsOffline = true
                    };

                    // Posted asynchronously to the application dispatcher, so DeviceChanged
                    // subscribers run later on the UI thread, and the static event is read only at
                    // that time.
                    Application.Current.Dispatcher.BeginInvoke((Action)(() => BurnContext.DeviceChanged(null, e)));
                }
            }

            return true;
        }

        /// <summary>
        /// Only forwards a state-change notification; the action argument is not used.
        /// </summary>
        public void ActionRuns(IAction action) {
            OnActionStateChanged();
        }

        /// <summary>
        /// The action must be the one recorded by ActionStarting, otherwise the call throws and
        /// ActionIsRunning stays true. ActionSucceeded works the same way.
        /// </summary>
        public void ActionFailed(IAction action)
        {
            if (action != CurrentAction)
            {
                throw new InvalidOperationException("This action is not currently running");
            }

            ActionIsRunning = false;
            
            RaiseActionFinished();
        }

        public void ActionSucceeded(IAction action)
        {
            if (action != CurrentAction)
            {
                throw new InvalidOperationException("This action is not currently running");
            }
            
            ActionIsRunning = false;

            RaiseActionFinished();
        }

        /// <summary>
        /// The state-change notification is posted before ActionFinished is raised, but because it
        /// is posted asynchronously its handlers run after the synchronous ActionFinished handlers.
        /// </summary>
        internal void RaiseActionFinished()
        {
            OnActionStateChanged();
            if (ActionFinished != null)
                ActionFinished(this, LastError);
        }

        /// <summary>
        /// Runs through this object's Dispatcher, so handlers always execute on the thread that
        /// created the context, even when an action reports progress from another thread. The
        /// subscriber check happens when the posted call runs.
        /// </summary>
        internal void OnActionStateChanged()
        {
            Dispatcher.BeginInvoke( (Action)(() => { if (this.ActionStateChangedEvent != null) this.ActionStateChangedEvent(this, EventArgs.Empty); }));
        }

        /// <summary>
        /// Relays an UserInteractionInputType to the UserInteractionEvent.
        /// </summary>
        /// <param name="inputType">The input request to interact.</param>
        /// <param name="Data">Optional data for the interaction.</param>
        /// <returns>The result of the interaction.</returns>
        public UserInteractionReturnType OnUserInteraction(UserInteractionInputType inputType, ref System.Object Data)
        {
            // With no subscribers the result is NotHandled and Data is returned unchanged.
            UserInteractionReturnType result = UserInteractionReturnType.NotHandled;
            if (this.UserInteractionEvent != null)
            {
                UserInteractionEventArgs args = new BurnContext.UserInteractionEventArgs();
                args.InteractionInput = inputType;
                args.Data = Data;
                // All subscribers share one args object, so with several handlers the last one to
                // write InteractionReturn and Data decides the result.
                this.UserInteractionEvent(this, args);
                result = args.InteractionReturn;
                Data = args.Data;
            }
            return result;
        }

        private static void TargetDeviceChanged(DependencyObject depObject, DependencyPropertyChangedEventArgs e)
        {
            if (depObject == null)
            {
                throw new System.ArgumentNullException();
            }

            // The check compares the runtime type name exactly, so an instance of a class derived
            // from BurnContext throws InvalidOperationException here.
            if ((depObject.GetType()).Name != "BurnContext")
            {
                throw new System.InvalidOperationException();
            }
            BurnContext burnContext = depObject as BurnContext;
            burnContext.TargetDeviceChanged(e);
        }

        private void TargetDeviceChanged(DependencyPropertyChangedEventArgs e)
        {
            // Update states
            OnActionStateChanged();

            // Register to new Device
            if (e.NewValue != null)
            {
                OpticalDevice device = e.NewValue as OpticalDevice;
                if (device != null)
                {
                    // AddValueChanged on the descriptor is the way to observe a dependency
                    // property of another object, because OpticalDevice exposes no change event of
                    // its own.
                    System.ComponentModel.DependencyPropertyDescriptor prop =
                            System.ComponentModel.DependencyPropertyDescriptor.FromProperty(OpticalDevice.DiscRecognitionStatusProperty, typeof(OpticalDevice));
                    prop.AddValueChanged(device, new EventHandler(this.MediaChange));
                }

            }

            // Unregister from old Device
            if (e.OldValue != null)
            {
                try
                {
                    OpticalDevice device = e.OldValue as OpticalDevice;
                    System.ComponentModel.DependencyPropertyDescriptor prop =
                            System.ComponentModel.DependencyPropertyDescriptor.FromProperty(OpticalDevice.DiscRecognitionStatusProperty, typeof(OpticalDevice));
                    // Passes a new delegate built from the same target and method; delegates
                    // compare equal by target and method, so this removes the handler added
                    // earlier.
                    prop.RemoveValueChanged(device, new EventHandler(this.MediaChange));
                }
                catch (InvalidCastException)
                {
                    Trace.TraceWarning("[BurnContext:TargetDeviceChanged] Could not unregister old DiscRecognitionStatusProperty property listener!");
                }
            }
        }

        private void MediaChange(Object sender, EventArgs e)
        {
            OnActionStateChanged();
        }

        internal void CompilationPropertyChangedEventHandler(Object sender, PropertyChangedEventArgs e)
        {
            OnActionStateChanged();
        }

        #region IDisposable Implementation
        /// <summary>
        /// Called with false, it calls ObjectNotDisposedError from the extensions library and
        /// returns without touching the actions.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
            {
                this.ObjectNotDisposedError();
                return;
            }

            Actions.Burn.Dispose();
            Actions.Erase.Dispose();
            Actions.Eject.Dispose();
        }
        #endregion

        #region Freezable implementation 
        /// <summary>
        /// The new instance builds its own action factory through the constructor, so a clone does
        /// not share actions with its source.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new BurnContext(this._burnModel);
        }

        protected override void CloneCore(Freezable sourceFreezable)
        {
            base.CloneCore(sourceFreezable);
            this.WritePreamble();

            if (sourceFreezable == null)
            {
                throw new System.ArgumentNullException("sourceFreezable");
            }

            BurnContext cloneSource = (BurnContext)sourceFreezable;

            // Only FullErase is carried over. Setting Compilation to null also detaches any
            // compilation handler on the clone.
            Compilation = null;
            FullErase = cloneSource.FullErase;
            this.WritePostscript();
        }

        protected override Boolean FreezeCore(Boolean isChecking)
        {
            return false;
        }
        #endregion

        /// <summary>
        /// Aborts the burn action only while the multi-burn phase is WaitingForUserInteraction; in
        /// any other phase the call does nothing.
        /// </summary>
        public void AbortWaitForMedia()
        {
            if( MultiBurnProcessPhase.WaitingForUserInteraction == MultiBurnProcessPhase)
            {
                Actions.Burn.Abort();
            }
        }
    }
}
