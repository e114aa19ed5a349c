/*
 * Keeps one shared SSDP discovery session that searches for every service type and restarts when
 * the network address changes. BeginSearchAsync builds the discovery object on a pool thread the
 * first time and restarts it when it is idle. StopAsync stops and discards it, so the next search
 * starts fresh. _servicesLock keeps those two from running at the same time. A network change
 * clears DeviceDictionary, stops the session and starts a new one only when the network is
 * available.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using BackItUp.Infrastructure.UPnP.Model;
using BackItUp.NLogger;
using ManagedUPnP;
using Utilities.Common;
using Utilities.Extensions;

namespace BackItUp.Infrastructure.UPnP
{
    public partial class UPnPSearcher : IDisposable
    {
        public static UPnPSearcher Instance { get { return Nested.instance; } }

        private class Nested
        {
            internal static readonly UPnPSearcher instance = new UPnPSearcher();
        }

        public const string SERVICE_IDENTIFIER = "ssdp:all";
        public EventHandler OnSearchCompleted;
        private const string LOG_TAG = "UPnPSearcher";
        private readonly ILog _logger = LogManager.GetLogger(LOG_TAG);
        private AutoEventedDiscoveryServices<ManagedUPnP.Service> _services;
        private readonly object _servicesLock = new object();

        /// <summary>
        /// Cleared on every network address change, so entries from before the change are not kept.
        /// </summary>
        public ConcurrentDictionary<string, UPnPDevice> DeviceDictionary { get; } = new ConcurrentDictionary<string, UPnPDevice>();

        private bool _alreadyDisposed = false;

        private UPnPSearcher()
        {
            IPHelper.NetworkAddressChanged += IPHelper_NetworkAddressChanged;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool isDisposing)
        {
            // Keeps Dispose and the finalizer from running the unsubscribe twice.
            if (_alreadyDisposed) return;

            try
            {
                // The constructor subscribed to a static event; removing the handler stops further
                // restarts, and any error while removing it is ignored.
                IPHelper.NetworkAddressChanged -= IPHelper_NetworkAddressChanged;
            }
            catch { }

            _alreadyDisposed = true;
        }

        ~UPnPSearcher()
        {
            Dispose(false);
        }

        private void IPHelper_NetworkAddressChanged(string ipStr, bool isAvailable)
        {
            // After Dispose, network changes are ignored.
            if (_alreadyDisposed)
            {
                return;
            }

            DeviceDictionary.Clear();

            try
            {
                // Stopping first makes BeginSearchAsync build a new discovery object instead of
                // reusing the old one.
                StopAsync();
                if (isAvailable)
                {
                    BeginSearchAsync();
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Restart search exception", ex);
            }
        }

        public async void BeginSearchAsync()
        {
            try
            {
                // Awaiting the task brings exceptions from the pool thread back into this catch,
                // where they are logged; as an async void method, it gives the caller no task to
                // observe.
                await System.Threading.Tasks.Task.Run(() =>
                {
                    _logger.Debug("BeginSearch");

                    lock (_servicesLock)
                    {
                        // Created at most once per session; the two handlers accept every service
                        // found and use it as it is.
                        if (_services == null)
                        {
                            _services = new AutoEventedDiscoveryServices<Service>(SERVICE_IDENTIFIER);
                            _services.CanCreateServiceFor += (object sender, AutoEventedDiscoveryServices<Service>.CanCreateServiceForEventArgs a) =>
                            {
                                a.CanCreate = true;
                            };
                            _services.CreateServiceFor += (object sender, AutoEventedDiscoveryServices<Service>.CreateServiceForEventArgs a) =>
                            {
                                a.CreatedAutoService = a.Service;
                            };

                            _services.StatusNotifyAction += OnStatusNotifyAction;
                            _services.SearchComplete += OnServicesSearchComplete;
                        }

                        // Restarts only when idle, so repeated calls leave a running search alone.
                        if (!_services.AsyncRunning)
                        {
                            _services.ReStartAsync();
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                _logger.Error("BeginSearch exception", ex);
            }
        }

        public void StopAsync()
        {
            lock (_servicesLock)
            {
                if (_services != null)
                {
                    // Setting the field to null after stopping makes the next BeginSearchAsync
                    // create and subscribe a fresh object.
                    _services.StopAsync();
                    _services = null;
                }
            }
        }

        private void OnServicesSearchComplete(object sender, EventArgs e)
        {
            OnSearchCompleted?.Invoke(sender, e);
            // _services may already be null if StopAsync ran, hence the null-conditional access.
            _logger.DebugFormat("OnSearchCompleted, AsyncRunning:{0}", _services?.AsyncRunning);
        }

        private UPnPDevice ToUPnPDevice(Device device)
        {
            // A null device, or one with no unique name or no root host address, maps to null;
            // otherwise the first root address becomes IPAddress.
            if (device.IsNull()
                || device.UniqueDeviceName.IsNullOrEmpty()
                || device.RootHostAddresses.Count() == 0)
            {
                return null;
            }

            return new UPnPDevice()
            {
                Id = device.UniqueDeviceName,
                FriendlyName = device.FriendlyName,
                IsRootDevice = device.IsRootDevice,
                RootHostName = device.RootHostName,
                IPAddress = device.RootHostAddresses[0]
            };
        }
    }
}
