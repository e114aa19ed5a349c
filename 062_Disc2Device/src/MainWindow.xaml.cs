/*
 * Runs the application's main window. The constructor builds and initializes the Disc2DeviceVM
 * view model, starts analytics tracking and runs an update check that can shut the application
 * down. MainWindow_Loaded then restores the saved bounds, sets up either the XP border or the
 * shadow window, starts InitController on a worker task, registers for device notifications and
 * hooks WndProc into the window's message loop. WndProc sends WM_DEVICECHANGE to VolumeDetector
 * first, whose VolumeArrived and VolumeRemoved events drive disc warnings and a full reset of the
 * view model. Other device arrivals reach the view model as copied broadcast buffers, and WndProc
 * also answers session-end and AutoPlay queries. OnClosing undoes the registrations and writes the
 * window bounds into the view model settings before disposing it.
 */
using Disc2Device.Controls;
using Disc2Device.Helper;
using D2DCOM;
using Ellemex.Framework.UXLibrary.Controls;
using Ellemex.Framework.UXLibrary.Dialogs;
using Ellemex.Framework.Wpf.UI;
using Ellemex.License;
using Elnolin.ShadowWindow;
using ShadowWindow = CommonUI.Controls.ShadowWindow;
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Interop;
using System.Windows.Controls;
using Disc2Device.Dialogs;
using System.Threading.Tasks;
using Disc2Device.ViewModels;

namespace Disc2Device
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Member

        /// <summary>
        /// Created only in MainWindow_Loaded, when the OS is Vista or later and desktop composition
        /// is on; otherwise it stays null, which HideWindow checks.
        /// </summary>
        private ShadowWindow shadowWindow;
        /// <summary>
        /// Parses the WM_DEVICECHANGE messages forwarded by WndProc and raises VolumeArrived and
        /// VolumeRemoved; its handlers are attached in MainWindow_Loaded and detached in OnClosing.
        /// </summary>
        VolumeDetector _volumeDetector;
        /// <summary>
        /// Created and initialized in the constructor, then disposed and set to null in OnClosing.
        /// </summary>
        Disc2DeviceVM _disc2DeviceVM;
        /// <summary>
        /// Holds the disc warning box opened by _volumeDetector_VolumeRemoved; while it is non-null
        /// no second box opens, and a volume arrival closes it and clears the field.
        /// </summary>
        MessageBoxDlg _InvalidMessageBox = null;

        //Application Title

        public const string ApplicationName = "Ellemex Disc to Device";

        //Some constants we need to interact with the OS
        private const int WM_QUERYENDSESSION = 0x11;
        /// <summary>
        /// Standard Win32 values: WM_DEVICECHANGE carries the event code, such as
        /// DBT_DEVICEARRIVAL, in wParam and a pointer to a DEV_BROADCAST structure that starts with
        /// a common header in lParam.
        /// </summary>
        private const int WM_DEVICECHANGE = 0x219;
        private const int DBT_DEVICEARRIVAL = 0x8000;
        private const int DBT_DEVICEREMOVECOMPLETE = 0x8004;
        /// <summary>
        /// DBT_DEVTYP_VOLUME marks a volume broadcast; DBT_DEVTYP_DEVICEINTERFACE is the type put
        /// into the filter passed to RegisterDeviceNotification.
        /// </summary>
        private const int DBT_DEVTYP_VOLUME = 0x00000002;
        private const int DBT_DEVTYP_DEVICEINTERFACE = 5;
        /// <summary>
        /// Flag bits of a volume broadcast: a media change versus a network volume.
        /// </summary>
        private const short DBTF_MEDIA = 0x0001;
        private const short DBTF_NET = 0x0002;

        /// <summary>
        /// Device notification for all device interface classes.
        /// </summary>
        private const uint DEVICE_NOTIFY_WINDOW_HANDLE = 0x00000000;
        /// <summary>
        /// The recipient here is a window handle, whose flag value is 0, so passing only
        /// DEVICE_NOTIFY_ALL_INTERFACE_CLASSES is enough; that flag makes the filter's class GUID
        /// ignored, so every interface class reports.
        /// </summary>
        private const uint DEVICE_NOTIFY_SERVICE_HANDLE = 0x00000001;
        private const uint DEVICE_NOTIFY_ALL_INTERFACE_CLASSES = 0x00000004;

        /// <summary>
        /// Structure for the WM_DEVICECHANGE message to use for selective device classes
        /// when calling RegisterDeviceNotification.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        private struct DEV_BROADCAST_DEVICEINTERFACE
        {
            /// <summary>
            /// Explicit offsets mirror the native layout: three 4-byte header fields at 0, 4 and 8,
            /// the 16-byte class GUID from 12 to 28, and the first name character at 28.
            /// </summary>
            [FieldOffset(0)]
            public int dbch_size;

            [FieldOffset(4)]
            public int dbch_devicetype;

            [FieldOffset(8)]
            public int dbch_reserved;

            [FieldOffset(12)]
            public Guid dbcc_classguid;

            [FieldOffset(28)]
            public char dbcc_name;

            public DEV_BROADCAST_DEVICEINTERFACE(int deviceType)
            {
                // The size field must hold the marshaled size so the OS knows how much of the
                // buffer to read.
                this.dbch_size = Marshal.SizeOf(typeof(DEV_BROADCAST_DEVICEINTERFACE));
                this.dbch_devicetype = deviceType;
                this.dbch_reserved = 0;
                // The GUID and name are left empty because the all-classes flag means the class
                // filter is not used.
                this.dbcc_classguid = Guid.Empty;
                this.dbcc_name = '\0';
            }
        }

        /// <summary>
        /// Native volume broadcast layout: the header at bytes 0 to 11, the drive bit mask at 12
        /// (bit 0 is A:, bit 1 is B:, and so on) and the flags at 16.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        private struct DEV_BROADCAST_VOLUME
        {
            [FieldOffset(0)]
            public int dbcv_size;

            [FieldOffset(4)]
            public int dbcv_devicetype;

            [FieldOffset(8)]
            public int dbcv_reserved;

            [FieldOffset(12)]
            public int dbcv_unitmask;

            [FieldOffset(16)]
            public short dbcv_flags;

            public DEV_BROADCAST_VOLUME(int deviceType)
            {
                this.dbcv_size = Marshal.SizeOf(typeof(DEV_BROADCAST_VOLUME));
                this.dbcv_devicetype = deviceType;
                this.dbcv_reserved = 0;
                this.dbcv_unitmask = 0;
                this.dbcv_flags = 0;
            }
        }

        /// <summary>
        /// Three uints with Pack = 1 give a 12-byte header; WndProc reads only this part first, to
        /// learn dbch_size, the full length of the broadcast behind lParam.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct DEV_BROADCAST_HEADER
        {
            /// <summary>
            /// Specifies the size of the structure, including the null-terminated device name string, in bytes.
            /// </summary>
            public uint dbch_size;

            /// <summary>
            /// Specifies a DBT_DEVTYP_XXX constant that indicates the type of device.
            /// </summary>
            public uint dbch_devicetype;

            /// <summary>
            /// Reserved; do not use.
            /// </summary>
            public uint dbch_reserved;
            // Variable length, null terminated string after this struct in memory
        }

        /// <summary>
        /// Used by WndProc to copy dbch_size bytes of a device broadcast into its own buffer.
        /// </summary>
        [DllImport("kernel32.dll")]
        static extern void CopyMemory(IntPtr dest, IntPtr source, uint length);

        //Import for the RegisterDeviceNotification to enable detection
        [DllImport(@"user32")]
        static extern IntPtr RegisterDeviceNotification(
            IntPtr hRecipient, IntPtr NotificationFilter, UInt32 Flags);

        /// <summary>
        /// Receives the handle stored in _devNotifyHandle when the window closes.
        /// </summary>
        [DllImport("user32.dll")]
        static extern int UnregisterDeviceNotification(IntPtr Handle);

        //Import that enables us to register a custom windows message
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern uint RegisterWindowMessage(string lpString);

        /// <summary>
        /// Stays IntPtr.Zero until RegisterDeviceNotification returns in MainWindow_Loaded; if
        /// registration throws, the empty catch there leaves it at zero.
        /// </summary>
        IntPtr _devNotifyHandle;
        /// <summary>
        /// Id of the registered "QueryCancelAutoPlay" message; 0 means not yet registered, and
        /// WndProc registers it lazily, trying again on each message while the call returns 0.
        /// </summary>
        uint _queryCancelAutoPlay;
        #endregion

        #region event

        /// <summary>
        /// Static, so subscribers need no window reference; raised at SystemIdle priority after
        /// MainWindow_Loaded, with the Loaded event's arguments.
        /// </summary>
        public static event EventHandler LoadingCompleted;

        #endregion

        /// <summary>
        /// Null when the constructor returned early and after OnClosing has run.
        /// </summary>
        public Disc2DeviceVM Disc2DeviceVM
        {
            get { return _disc2DeviceVM; }
        }

        /// <summary>
        /// ctor
        /// </summary>
        public MainWindow()
        {
            // When startup is not allowed, the constructor returns before it creates the view
            // model, calls InitializeComponent or attaches the Loaded and SizeChanged handlers, so
            // none of the loading logic runs.
            if (!App.Current.IsStartupAllowed)
            {
                return;
            }

            _devNotifyHandle = IntPtr.Zero;
            _queryCancelAutoPlay = 0;

            // The detector sees no messages until MainWindow_Loaded adds the WndProc hook.
            _volumeDetector = new VolumeDetector();


            _disc2DeviceVM = new Disc2DeviceVM();
            // The view model is initialized before it is handed to the analytics helper.
            _disc2DeviceVM.Initialize();


            GAnalyticsHelper.Instance.LoadDisc2DeviceVM(this, _disc2DeviceVM);

            // The file version is read from the executing assembly's file and sent together with
            // the application name when tracking starts.
            GAnalyticsHelper.Instance.StartGATrack(ApplicationName,
                System.Diagnostics.FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location).FileVersion.ToString()
                );

            GAnalyticsHelper.Instance.SendCustomDataProductType();

            InitializeComponent();

            EllemexProductId product = (EllemexProductId)(-1);
            string PID = "";
            int SID = 0;
            product = LicenseHelper.GetProductId();
            
            // The state returned by the update check decides whether startup continues.
            int state = MOU.CheckUpdate4App("Ellemex " + SID,
                (int)product,
                (int)App.EllemexAppId,
                PID,
                StringLoader.LoadString("idsAppName"));

            // A state of 1, 3 or 5 ends the application with exit code 1; any other value lets
            // startup go on.
            switch (state)
            {
                case 1:
                case 3:
                case 5:
                    // Shutdown is only requested here, so the rest of the constructor, including
                    // the handler wiring below, still runs.
                    Application.Current.Shutdown(1);
                    break;
                default:
                    break;
            }

            // Loaded does the setup that needs a native window handle (HwndSource, device
            // registration, message hook), which does not exist yet inside the constructor.
            this.Loaded += new RoutedEventHandler(MainWindow_Loaded);
            this.SizeChanged += new SizeChangedEventHandler(self_SizeChanged);
        }

        /// <summary>
        /// Minimizes and hides the window and its shadow, and removes the window from the taskbar.
        /// </summary>
        public void HideWindow()
        {
             WindowState = WindowState.Minimized;

             if (shadowWindow != null) shadowWindow.Visibility = Visibility.Hidden;

             Visibility = Visibility.Hidden;
             this.ShowInTaskbar = false;
        }

        #region Eventhandler

        /// <summary>
        /// Close command: if the view model has unsaved changes, ChangesLostWindow asks first, and
        /// only its No result lets the application quit; any other result marks the command handled
        /// and keeps the window open.
        /// </summary>
        private void Cancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            bool appShutdown = true;
            if (_disc2DeviceVM != null && _disc2DeviceVM.IsDirty == true)
            {
                ChangesLostWindow changesLostWindow = new ChangesLostWindow();
                changesLostWindow.Owner = this;
                changesLostWindow.ShowDialog();
                if (changesLostWindow.DialogResultPredefined != PredefinedButtonId.No)
                {
                    e.Handled = true;
                    appShutdown = false;
                    return;
                }
            }
            if (appShutdown)
            {
                e.Handled = true;
                // Quits with exit code 0.
                App.Current.Shutdown();
            }
        }

        /// <summary>
        /// Minimizes the window hosting this element, which for this class is the window itself.
        /// </summary>
        private void Minimize_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Window window = Window.GetWindow(this);
            if (window == null) return;
            window.WindowState = WindowState.Minimized;
            e.Handled = true;
        }


        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Releases the device-interface registration made in MainWindow_Loaded.
            UnregisterDeviceNotification(_devNotifyHandle);

            // Detaching the handlers stops volume events from reaching a view model that is about
            // to be disposed.
            if (_volumeDetector != null)
            {
                _volumeDetector.VolumeRemoved -= _volumeDetector_VolumeRemoved;
                _volumeDetector.VolumeArrived -= _volumeDetector_VolumeArrived;
            }

            if (_disc2DeviceVM != null)
            {
                // The current bounds go into the settings object before Dispose; MainWindow_Loaded
                // reads these same fields back when MainWindowSettings.IsLoaded is true.
                _disc2DeviceVM.Settings.MainWindowSettings.MainWindowWidth = Disc2DeviceMainWindow.Width;
                _disc2DeviceVM.Settings.MainWindowSettings.MainWindowHeight = Disc2DeviceMainWindow.Height;
                _disc2DeviceVM.Settings.MainWindowSettings.MainWindowLeft = Disc2DeviceMainWindow.Left;
                _disc2DeviceVM.Settings.MainWindowSettings.MainWindowTop = Disc2DeviceMainWindow.Top;
                _disc2DeviceVM.Dispose();
            }

            // Clearing the DataContext and the field detaches the UI from the disposed view model.
            specialControl.DataContext = null;
            _disc2DeviceVM = null;

            base.OnClosing(e);
        }

        #endregion

        /// <summary>
        /// Windows Vista ueberprufen
        /// http://www.thecodeproject.com/dotnet/VistaCheck.asp
        /// </summary>
        /// <returns></returns>
        public static bool IsBelowVista()
        {
            // OSVERSIONINFO.dwMajorVersion
            return Environment.OSVersion.Platform == PlatformID.Win32NT &&
                Environment.OSVersion.Version.Major < 6;
        }

        /// <summary>
        /// Handles Window.Loaded event.
        /// Wire Desktop Composition API stuff here
        /// 
        /// Hint: Don't use sender.
        ///       It can be the application as well as a window,
        ///       depending on where the PresentationSource.FromVisual(sender)
        ///       has received it's HwndSource.
        /// </summary> 
        /// <param name="sender"></param> 
        /// <param name="e"></param> 
        void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Windowgroesse wiederherstellen
            if (_disc2DeviceVM.Settings.MainWindowSettings.IsLoaded)
            {
                // Restores the bounds last stored by OnClosing, by a volume removal or by
                // dragging; skipped when the settings report nothing loaded.
                Disc2DeviceMainWindow.Width = _disc2DeviceVM.Settings.MainWindowSettings.MainWindowWidth;
                Disc2DeviceMainWindow.Height = _disc2DeviceVM.Settings.MainWindowSettings.MainWindowHeight;

                Disc2DeviceMainWindow.Left = _disc2DeviceVM.Settings.MainWindowSettings.MainWindowLeft;
                Disc2DeviceMainWindow.Top = _disc2DeviceVM.Settings.MainWindowSettings.MainWindowTop;
            }

            // Needs the HwndSource, which exists by the time Loaded fires.
            SetWindowStyleAndRendering();
            // Before Vista the window gets a visible border and no shadow; on Vista or later the
            // shadow window is used only with desktop composition on, otherwise neither is
            // applied.
            if (IsBelowVista()) // Before Vista
            {
                // CoerceValueCallback for AllowsTransparency
                DependencyPropertyDescriptor dpdAllowsTransparency = DependencyPropertyDescriptor.FromProperty(AllowsTransparencyProperty, typeof(Window));
                // Coerces AllowsTransparency to false unless
                // WindowHelper.GetAllowsTransparencyOnXP is true for the object, in which case the
                // requested value stands.
                CoerceValueCallback decorationSafeMode = delegate(DependencyObject obj, object args)
                {
                    return WindowHelper.GetAllowsTransparencyOnXP(obj) ? args : false;
                };
                dpdAllowsTransparency.DesignerCoerceValueCallback = decorationSafeMode;

                // Display the border (since it is hidden)
                applicationBorder.Visibility = Visibility.Visible;
                // The 1-unit side margins leave room for the now visible border.
                mainContent.Margin = new Thickness(1, 0, 1, 0);
            }
            else
            // create shadow window only for glas design
            if (DwmHelper.IsCompositionEnabled)
            {
                shadowWindow = new ShadowWindow();
                shadowWindow.Show(this);
            }

            // InitController runs on a worker thread so the UI thread is not blocked; a false
            // result queues a shutdown with exit code 0, and in both cases the view model becomes
            // specialControl's DataContext through a synchronous Invoke on the UI thread.
            Task.Factory.StartNew(
                () =>
                {
                    if (!_disc2DeviceVM.InitController())
                        Dispatcher.BeginInvoke(
                            new Action(() => Application.Current.Shutdown(0)));

                    Dispatcher.Invoke(new Action(() => specialControl.DataContext = _disc2DeviceVM));
                });

            // The window's render target is switched to software-only rendering, and the view
            // model keeps a reference to it.
            var hwndSource = PresentationSource.FromVisual(this) as HwndSource;
            var hwndTarget = hwndSource.CompositionTarget;
            hwndTarget.RenderMode = System.Windows.Interop.RenderMode.SoftwareOnly;
            _disc2DeviceVM.hwndTarget = hwndTarget;

            // Subscribed here and removed in OnClosing.
            _volumeDetector.VolumeRemoved += _volumeDetector_VolumeRemoved;
            _volumeDetector.VolumeArrived += _volumeDetector_VolumeArrived;

            // Register for Device Events
            // Store the handle we get back, we need it to unregister
            IntPtr ptrDevBroadcast = IntPtr.Zero;
            try
            {
                // The filter is marshaled into unmanaged memory because RegisterDeviceNotification
                // takes a pointer to it.
                ptrDevBroadcast = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(DEV_BROADCAST_DEVICEINTERFACE)));

                DEV_BROADCAST_DEVICEINTERFACE devBroadcast = new DEV_BROADCAST_DEVICEINTERFACE(DBT_DEVTYP_DEVICEINTERFACE);
                Marshal.StructureToPtr(devBroadcast, ptrDevBroadcast, false);
                // Registers this window's handle for device-interface broadcasts; the returned
                // handle is kept for UnregisterDeviceNotification in OnClosing.
                _devNotifyHandle = RegisterDeviceNotification(
                    hwndSource.Handle, // hRecipient: the handle of the window that is to receive device notifications
                    ptrDevBroadcast, // NotificationFilter
                    DEVICE_NOTIFY_ALL_INTERFACE_CLASSES // Flags
                    );
            }
            catch (Exception) { }
            finally
            {
                // Runs whether or not registration threw; FreeHGlobal does nothing for
                // IntPtr.Zero, as when the allocation itself failed.
                Marshal.FreeHGlobal(ptrDevBroadcast);
            }

            // Added after registration; from here on every message of this window, including
            // WM_DEVICECHANGE, passes through WndProc.
            hwndSource.AddHook(WndProc);


            /*
             * The LoadingCompleted event is triggered after Tasks have been finished and are waiting 
             * for messages in the underlying input event pump of Windows. The onscreen activity finished 
             * as well.
             * 
             * We do not want to cause more activity in this state, because this could slow down things.
             * So Dispatcher-BeginInvoke is used here, with a low priority, so this task wait until the 
             * high priority actions are done (the rendering). Note: Render const, not included above.
             * 
             * Use the event instead of MainWindow.Loaded, since
             * Loaded is fired to early (some ms before rendering).
             */
            Dispatcher.BeginInvoke(
                System.Windows.Threading.DispatcherPriority.SystemIdle,
                (Action)(() =>
                {
                    // The window may have closed before the idle callback runs; then nothing is
                    // raised.
                    if (!IsLoaded) return;
                    // Copying the delegate to a local keeps the null check and the call on the
                    // same handler list, even if the last handler unsubscribes in between.
                    EventHandler h = LoadingCompleted;
                    if (h != null)
                        h(this, e);
                }));

            // if we are trial version, append Trial to appname
            if (LicenseHelper.IsTrailVersion())
            {
                // The application resource is overwritten, so later lookups of idsAppName in
                // App.Current.Resources see the new name; for example "X" becomes "X Trial".
                string appName = (string)App.Current.Resources["idsAppName"];
                appName = appName + " Trial";
                App.Current.Resources["idsAppName"] = appName;
            }
        }

        /// <summary>
        /// A new volume closes any disc warning box, and is reported to the view model only while
        /// it waits for a source.
        /// </summary>
        void _volumeDetector_VolumeArrived(object sender, VolumeDetectorEventArgs e)
        {
            //close window if open
            if (_InvalidMessageBox != null)
            {
                _InvalidMessageBox.Close();
                _InvalidMessageBox = null;
            }
            if (_disc2DeviceVM.CurrentStep == DiscToDeviceStep.WaitForSource)
            {
                _disc2DeviceVM.NotifySourceArrival();
            }
        }

        /// <summary>
        /// At most one warning box is shown: the invalid-disc check comes first and wins over the
        /// copy-protected one, and Activate puts focus back on the main window while the non-modal
        /// box stays open.
        /// </summary>
        void _volumeDetector_VolumeRemoved(object sender, VolumeDetectorEventArgs e)
        {
            if (_InvalidMessageBox == null)
            {
                
                //show new window
                if (_disc2DeviceVM.IsInvalidDisc())
                {
                    _InvalidMessageBox = new MessageBoxDlg(StringLoader.LoadString("idsAppName"), StringLoader.LoadString("idsErrSourceNotValid"));
                    _InvalidMessageBox.Owner = this;
                    _InvalidMessageBox.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    _InvalidMessageBox.Show();
                    this.Activate();
                }
                else if (_disc2DeviceVM.IsProtectedDisc())
                {
                    _InvalidMessageBox = new MessageBoxDlg(StringLoader.LoadString("idsAppName"), StringLoader.LoadString("idsErrCopyProtected"));
                    _InvalidMessageBox.Owner = this;
                    _InvalidMessageBox.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    _InvalidMessageBox.Show();
                    this.Activate();
                }
            }
         
            // Dispatcher.Invoke waits for the reset to finish on the UI thread, so the
            // InitController task below starts only after the view model is back in the
            // WaitForSource step.
            if (_disc2DeviceVM.SourceDir != null)
            {
                this.Dispatcher.Invoke(() =>
                {
                    // windows size must be stored, since its restored in "rebuilditem"
                    _disc2DeviceVM.Settings.MainWindowSettings.MainWindowWidth = Disc2DeviceMainWindow.Width;
                    _disc2DeviceVM.Settings.MainWindowSettings.MainWindowHeight = Disc2DeviceMainWindow.Height;


                    _disc2DeviceVM.Settings.MainWindowSettings.MainWindowLeft = Disc2DeviceMainWindow.Left;
                    _disc2DeviceVM.Settings.MainWindowSettings.MainWindowTop = Disc2DeviceMainWindow.Top;
                    
                    _disc2DeviceVM.CloseGracenoteWindow();
                    _disc2DeviceVM.RebuildItem();
                    _disc2DeviceVM.IsAnimationVisible = Visibility.Visible;
                    // IsAnimationVisible is set directly, so its change is announced by hand.
                    _disc2DeviceVM.ReportPropertyChanged("IsAnimationVisible");
                    _disc2DeviceVM.CurrentStep = DiscToDeviceStep.WaitForSource;
                    _disc2DeviceVM.NotifySourceArrival();
                    _disc2DeviceVM.Initialize();
                    _disc2DeviceVM.SetTargetAccessible();
                });

                // The same controller start as in MainWindow_Loaded: a failure queues a shutdown
                // with exit code 0.
                Task.Factory.StartNew(
                    () =>
                    {
                        if (!_disc2DeviceVM.InitController())
                            Dispatcher.BeginInvoke(
                                new Action(() => Application.Current.Shutdown(0)));
                        Dispatcher.Invoke(new Action(() => specialControl.DataContext = _disc2DeviceVM));
                    });
            }
        }

        /// <summary>
        /// Hook for every message of this window; setting handled to true stops WPF's own
        /// processing, and the return value goes back to the sender.
        /// </summary>
        IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // RegisterWindowMessage returns the same id for the same string in every process,
            // which lets this id match the shell's QueryCancelAutoPlay message below.
            if (_queryCancelAutoPlay == 0)
            {
                _queryCancelAutoPlay = RegisterWindowMessage("QueryCancelAutoPlay");
            }
            // to cancel Restart via UAC prompt
            if (msg == WM_QUERYENDSESSION)
            {
                // Returning 0 to WM_QUERYENDSESSION asks Windows not to end the session, while a
                // nonzero value allows it; so a running transcoding blocks the end of the session.
                IntPtr retVal = IntPtr.Zero;
                if (_disc2DeviceVM.TranscodingState != TranscodingState.Running)
                    retVal = (IntPtr)(1);

                handled = true;
                return retVal;
            }
            // VolumeDetector gets the first look at device changes; if it handles the message,
            // WndProc returns here and skips the generic arrival path below.
            if (_disc2DeviceVM != null && msg == WM_DEVICECHANGE && lParam != IntPtr.Zero)
            {
                if (_volumeDetector.HandleMessage(msg, wParam, lParam))
                {
                    handled = true;
                    return IntPtr.Zero;
                }
            }
            if (msg == WM_DEVICECHANGE && lParam != IntPtr.Zero)
            {
                // Only arrivals are passed on; removals and other device events fall through to a
                // zero return without being marked handled.
                if (wParam.ToInt32() == DBT_DEVICEARRIVAL)
                {
                    try
                    {
                        // The header is read first to learn the full broadcast length; for
                        // example, a dbch_size of 32 allocates and copies 32 bytes.
                        DEV_BROADCAST_HEADER devType = (DEV_BROADCAST_HEADER)Marshal.PtrToStructure(
                                 lParam, typeof(DEV_BROADCAST_HEADER));
                        // lParam is valid only during this message, so the view model gets a
                        // CoTaskMem copy instead; this method does not free the copy.
                        IntPtr ptrCopy = Marshal.AllocCoTaskMem((int)devType.dbch_size);
                        CopyMemory(ptrCopy, lParam, devType.dbch_size);
                        _disc2DeviceVM.NotifyDeviceArrival(ptrCopy);
                    }
                    catch (ArgumentException)
                    {
                    }

                    // The message is marked handled even when the copy failed with an
                    // ArgumentException.
                    handled = true;
                }
            }
            else if (msg == _queryCancelAutoPlay)
            {
                // A nonzero reply to the shell's QueryCancelAutoPlay message cancels AutoPlay
                // while this window is in the foreground.
                return (IntPtr)1;
            }


            return IntPtr.Zero;
        }

        /// <summary>
        /// ORs WS_MINIMIZEBOX into the native window style and keeps the other bits; does nothing
        /// when the window has no HwndSource yet.
        /// </summary>
        private void SetWindowStyleAndRendering()
        {
            var hwndSource = System.Windows.PresentationSource.FromDependencyObject(this) as HwndSource;
            if (hwndSource == null) return;

            var stylew = NativeMethods.GetWindowLong(hwndSource.Handle, (int)WindowLongParam.GWL_STYLE);
            stylew |= (int)WindowStyles.WS_MINIMIZEBOX;
            NativeMethods.SetWindowLong(hwndSource.Handle, (int)WindowLongParam.GWL_STYLE, stylew);
        }

        /// <summary>
        /// Clips the window to a rounded shape while it is not maximized. For example, a size
        /// converting to 800×600 pixels gives a round rectangle from (0,0) to (801,601) with
        /// 23-pixel corner ellipses, united with the square (780,580) to (800,600); the
        /// bottom-right corner stays square and the other three are rounded.
        /// </summary>
        void self_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            WindowInteropHelper helpObject = new WindowInteropHelper(this);
            IntPtr windowHandle = helpObject.Handle;
            Int32 pixelWidth = NativeMethods.ConvertDIUToPixel(e.NewSize.Width);
            Int32 pixelHeight = NativeMethods.ConvertDIUToPixel(e.NewSize.Height);

            if (this.WindowState != System.Windows.WindowState.Maximized)
            {
                IntPtr region = NativeMethods.CreateRoundRectRgn(0, 0, pixelWidth + 1, pixelHeight + 1, 23, 23);
                IntPtr regionInvisiblePlace = NativeMethods.CreateRectRgn(pixelWidth - 20, pixelHeight - 20, pixelWidth, pixelHeight);
                NativeMethods.CombineRgn(region, region, regionInvisiblePlace, NativeMethods.CombineRgnStyles.RGN_OR);
                // CombineRgn wrote the union into region, so the small square is no longer needed.
                NativeMethods.DeleteObject(regionInvisiblePlace);

                NativeMethods.SetWindowRgn(windowHandle, region, 1);
                NativeMethods.DeleteObject(region);
            }
            else
            {
                // When maximized, a null region removes the clipping, so the whole window
                // rectangle shows.
                NativeMethods.SetWindowRgn(windowHandle, IntPtr.Zero, 1);
            }



        }

        /// <summary>
        /// DragMove returns only after the mouse button is released, so the Left and Top read
        /// afterwards are the window's final position.
        /// </summary>
        private void UserControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Window window = Window.GetWindow(this);
            if (window == null) return;
            window.DragMove();
            _disc2DeviceVM.Settings.MainWindowSettings.MainWindowLeft = Disc2DeviceMainWindow.Left;
            _disc2DeviceVM.Settings.MainWindowSettings.MainWindowTop = Disc2DeviceMainWindow.Top;
            e.Handled = true;
        }

        /// <summary>
        /// Opens the about box modally, owned by the application's main window.
        /// </summary>
        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Window aboutBox = new AboutBox();
            aboutBox.Owner = System.Windows.Application.Current.MainWindow;
            aboutBox.ShowDialog();
            e.Handled = true;
        }

        /// <summary>
        /// True only when the application property "SpecialMode" exists and holds true.
        /// </summary>
        public bool SpecialMode
        {
            get { return Application.Current.Properties.Contains("SpecialMode") 
                && (bool)Application.Current.Properties["SpecialMode"]; }
        }

        /// <summary>
        /// The special button hides itself when clicked, and shows again when specialControl raises
        /// OnWantHide.
        /// </summary>
        private void specialButton_Click(object sender, RoutedEventArgs e)
        {
            specialButton.Visibility = Visibility.Hidden;
        }

        private void specialControl_OnWantHide(object sender, RoutedEventArgs e)
        {
            specialButton.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// F1 only records an analytics event, and only when license limitation Manual with
        /// argument 2 returns 1.
        /// </summary>
        private void Disc2DeviceMainWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F1 -> NHPlus
            if (e.Key == Key.F1 && LicenseHelper.GetLimitation(LicenseLimitationId.Manual, 2) == 1)
                GAnalyticsHelper.Instance.TrackEvent(
                "Level 2",
                "Click Ellemex KnowHow PLUS", "EllemexKnowHowPLUS",
                "Start screen");
        }
    }


}
