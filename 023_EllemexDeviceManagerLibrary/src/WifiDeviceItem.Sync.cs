namespace Ellemex.DeviceManagerLibrary
{
    using System;
    using Elnolin.Sdk.Helper;

    /// <summary>
    /// The sync side of a Wi-Fi device: the AirBurn or WebDAV connection that browses its files into the
    /// device library, and what the device told about itself.
    /// </summary>
    public partial class WifiDeviceItem
    {
        /// <summary>
        /// The application id under which the AirBurn app of an Apple device reports itself.
        /// </summary>
        private const long AppleApplicationId = 1103;

        /// <summary>
        /// The AirBurn connection of the device, when it came in through the AirBurn server.
        /// </summary>
        public AirBurnDevice AirBurnDevice { get; set; }

        /// <summary>
        /// The WebDAV connection of the device, made when the device names its WebDAV address.
        /// </summary>
        public WebdavDevice WebdavDevice { get; private set; }

        /// <summary>
        /// The AirBurn app on the device is the Apple one.
        /// </summary>
        public bool IsApple
        {
            get { return this.AirBurnDevice != null && this.AirBurnDevice.ApplicationId == AppleApplicationId; }
        }

        /// <summary>
        /// The AirBurn app on the device is not the Apple one (the Android app offers every media kind).
        /// </summary>
        public bool IsAndroid
        {
            get { return this.AirBurnDevice != null && this.AirBurnDevice.ApplicationId != AppleApplicationId; }
        }

        /// <summary>
        /// The device refused the access to its photos.
        /// </summary>
        public bool IsPhotoForbidden
        {
            get { return this.AirBurnDevice != null && this.AirBurnDevice.IsPhotoForbidden; }
        }

        /// <summary>
        /// The device reported no audio (a video-only device).
        /// </summary>
        public bool IsVideoShuffle { get; private set; }

        /// <summary>
        /// Browses the device's files into the device library through its connection.
        /// </summary>
        public void Browse()
        {
            if (this.AirBurnDevice != null)
            {
                this.AirBurnDevice.Browse();
            }
            else if (this.WebdavDevice != null)
            {
                this.WebdavDevice.Browse();
            }
        }

        /// <summary>
        /// Set when the device library's scan of the device started before the device told its
        /// connection: the browse then starts once it has.
        /// </summary>
        private bool isScanPending;

        /// <summary>
        /// Browses the device whenever the device library's scan task of one of its folders starts
        /// (the task waits until the device reports its browse finished), and asks the device for its
        /// storage and connection.
        /// </summary>
        private void StartSync()
        {
            WifiDeviceFileScannerTask.TaskStarted += this.WifiDeviceFileScannerTask_TaskStarted;
            WifiDeviceFileScannerTask2.TaskStarted += this.WifiDeviceFileScannerTask_TaskStarted;
            this.UpdateVolumeSpace();
        }

        private void WifiDeviceFileScannerTask_TaskStarted(object sender, WifiDeviceFileScannerEventArgs e)
        {
            if (e.RootFolder == null || !e.RootFolder.AbsoluteUri.StartsWith(this.DeviceUri.AbsoluteUri, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            if (this.AirBurnDevice == null && this.WebdavDevice == null)
            {
                this.isScanPending = true;
                return;
            }

            this.Browse();
        }

        private void OnDeviceInfo(string name, string webdavUrl, string uuid, bool isVideoOnly, Storage storage)
        {
            this.IsVideoShuffle = isVideoOnly;
            if (this.WebdavDevice != null || string.IsNullOrEmpty(webdavUrl))
            {
                return;
            }

            var device = new WebdavDevice(this.DeviceUri.AbsoluteUri) { DeviceServer = new Uri(webdavUrl) };
            if (!string.IsNullOrEmpty(name))
            {
                device.Name = name;
                device.IsIPhone = name.IndexOf(Constants.Iphone, StringComparison.OrdinalIgnoreCase) >= 0;
            }

            if (!string.IsNullOrEmpty(uuid))
            {
                device.UniqueId = uuid;
            }

            device.Storages.Add(storage);
            this.WebdavDevice = device;
            if (this.isScanPending)
            {
                this.isScanPending = false;
                this.Browse();
            }
        }
    }
}
