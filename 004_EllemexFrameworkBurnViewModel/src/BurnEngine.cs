/*
 * Reports whether the burn system has a usable drive and publishes the devices as filtered views.
 * The constructor stores the model and builds an OpticalDevicesView over the model's device
 * provider, then InitBurnEngine subscribes to the provider's CollectionChanged, computes Status
 * and creates the unfiltered Devices view. UpdateEngineState derives Status from the device list
 * under a lock on the provider. Dispose removes the subscription and resets Status.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;

namespace Ellemex.Framework.Burn.ViewModel
{
    public class BurnEngine : DependencyObject, IDisposable
    {
        /// <summary>
        /// Makes Dispose run its release steps at most once.
        /// </summary>
        private bool bDisposed;
        private IBurnModel _burnModel;

        private OpticalDevicesView _devicesView;

        public static readonly DependencyProperty StatusProperty =
            DependencyProperty.Register("Status", typeof(BurnEngineStatus), typeof(BurnEngine));

        public BurnEngineStatus Status
        {
            get { return (BurnEngineStatus)GetValue(StatusProperty); }
            set { SetValue(StatusProperty, value); }
        }

        /// <summary>
        /// Stays null if the view could not be created during construction or initialization.
        /// </summary>
        public ICollectionView Devices { get; private set; }

        public enum DevicesFilterMode
        {
            All,
            RecordersOnly,
            DVDRecordersOnly,
            BDRecordersOnly,
            ReadOnlyDevicesOnly,
            ImageRecorderOnly
        }

        public BurnEngine(IBurnModel model)
        {
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }
            
            // If building the device view throws, the error is only traced and the constructor
            // returns early, so InitBurnEngine never runs: there is no collection subscription,
            // Status stays at its default and Devices stays null.
            try
            {
                _burnModel = model;

                _devicesView = new OpticalDevicesView(_burnModel);
            }
            catch (Exception e)
            {
                Trace.TraceInformation("BurnEngine exception");
                Trace.TraceError(e.Message);
                return;
            }
            bDisposed = false;
            InitBurnEngine();
        }

        /// <summary>
        /// Creates ICollectionView of OpticalDevices
        /// </summary>
        /// <param name="filterMode">filter to match CD recording, DVD recording, BD recording, or all devices</param>
        /// <param name="withImageRecorder">Also include drives in the collection view which are able to create Images</param>
        public ICollectionView OpticalDevicesViewFactory(DevicesFilterMode filterMode, bool withImageRecorder = false)
        {
            // Every call builds a new, independent view over the same device collection, so
            // filters and sorting of one view do not affect another.
            return _devicesView.CreateView(filterMode, withImageRecorder);
        }

        /// <summary>
        /// Mounts the specified image compilation to a temporary drive (OpticalDevice) and returns it.
        /// </summary>
        /// <param name="imageCompilation">Image compilation to be mounted.</param>
        /// <returns>The image recorder drive the image of the compilation was mounted to.</returns>
        public OpticalDevice GetTemporaryImageRecorder(ICompilation imageCompilation)
        {
            if (this._burnModel == null)
                throw new InvalidOperationException("BurnEngine: The BurnModel is not accessible!");

            // Creation is left entirely to the model's device provider.
            var imageRecorder = this._burnModel.OpticalDevicesProvider.CreateImageRecorder(imageCompilation);

            return (imageRecorder);
        }

        private void InitBurnEngine()
        {
            Status = BurnEngineStatus.NotInitialized;
            // The state is computed once here and then again whenever the provider's collection changes.
            _burnModel.OpticalDevicesProvider.CollectionChanged += UpdateEngineState;
            UpdateEngineState(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));

            try
            {
                Devices = OpticalDevicesViewFactory(DevicesFilterMode.All, true);
            }
            catch (Exception e)
            {
                Trace.TraceInformation("Init burn Engine exception");
                Trace.TraceError(e.Message);
            }
        }

        private void UpdateEngineState(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Locks on the provider object itself, so this check does not overlap with other code
            // that also locks on the provider.
            lock (_burnModel.OpticalDevicesProvider)
            {
                if (_burnModel.OpticalDevicesProvider.Count == 0)
                {
                    // An empty collection gives NoDriveFound, before any accessibility check.
                    Status = BurnEngineStatus.NoDriveFound;
                    return;
                }

                bool haveAccessibleDrive = false;
                foreach (var device in _burnModel.OpticalDevicesProvider)
                {
                    // A device counts as accessible unless its status is one of the four listed.
                    // For example, two devices that are both DriveNotConnected give
                    // NoDriveAccessible, while one more device in Drive_Accessible gives Success;
                    // an ImageRecorder in the list starts as Drive_Accessible, so it counts.
                    if ((device.CurrentDriveStatus != DriveStatus.Drive_NoRightsToAccessDevice)
                        && (device.CurrentDriveStatus != DriveStatus.DriveNoCertification)
                        && (device.CurrentDriveStatus != DriveStatus.DriveNotConnected)
                        && (device.CurrentDriveStatus != DriveStatus.Drive_NoStateInfos))
                    {
                        haveAccessibleDrive = true;
                    }
                }

                if (!haveAccessibleDrive)
                {
                    Status = BurnEngineStatus.NoDriveAccessible;
                    return;
                }

                Status = BurnEngineStatus.Success;
            }
        }

        /// <summary>
        /// Dispose BurnEngine
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The release methods run only on the first call. Later calls do nothing.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!bDisposed)
            {
                if (disposing)
                {
                    // free managed resources
                    ReleaseManagedResources();
                }
                // free native resources
                ReleaseUnmanagedResources();
                bDisposed = true;
            }
        }

        /// <summary>
        /// Releases the unmanaged resources.
        /// </summary>
        protected virtual void ReleaseUnmanagedResources()
        {
        }

        /// <summary>
        /// Releases the managed resources.
        /// </summary>
        protected virtual void ReleaseManagedResources()
        {
            Status = BurnEngineStatus.NotInitialized;
            // Unsubscribing stops the provider from calling UpdateEngineState on this engine after
            // it is disposed.
            _burnModel.OpticalDevicesProvider.CollectionChanged -= UpdateEngineState;
        }
    }
}
