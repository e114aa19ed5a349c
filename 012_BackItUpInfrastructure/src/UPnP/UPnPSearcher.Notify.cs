using ManagedUPnP;

namespace BackItUp.Infrastructure.UPnP
{
    public partial class UPnPSearcher
    {
        /// <summary>
        /// A service found by the search adds its root device, with its disk shares, to
        /// DeviceDictionary once.
        /// </summary>
        private void OnStatusNotifyAction(object sender, StatusNotifyActionEventArgs a)
        {
            if (a.NotifyAction != NotifyAction.ServiceAdded)
            {
                return;
            }

            var service = a.Data as Service;
            var device = service == null ? null : ToUPnPDevice(service.Device);
            if (device == null || DeviceDictionary.ContainsKey(device.Id))
            {
                return;
            }

            device.SearchSharedPaths();
            if (DeviceDictionary.TryAdd(device.Id, device))
            {
                _logger.DebugFormat("Device found: {0}", device);
            }
        }
    }
}
