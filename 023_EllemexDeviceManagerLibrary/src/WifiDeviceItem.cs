namespace Ellemex.DeviceManagerLibrary
{
    using System;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Threading;
    using Ellemex.Framework.SmmContracts.MediaLibrary;
    using Ellemex.MediaLibrary;
    using Elnolin.Sdk.Helper;

    /// <summary>
    /// A phone that the Wi-Fi transfer reaches (wifi and http schemas). Its one volume is the device
    /// itself; files are moved, deleted and measured through the Wi-Fi transfer service. The
    /// service has no request for folders, so folder operations are not supported.
    /// </summary>
    public partial class WifiDeviceItem : DeviceItem
    {
        /// <summary>
        /// The Wi-Fi transfer client.
        /// </summary>
        private readonly WifiTransferDeviceService service = new WifiTransferDeviceService();

        /// <summary>
        /// The one volume.
        /// </summary>
        private readonly ReadOnlyCollection<VolumeInfo> volumes;

        public WifiDeviceItem(Uri deviceUri)
            : base(deviceUri)
        {
            this.DeviceUri = deviceUri;
            this.UpdateDeviceCapabilities(deviceUri);
            this.volumes = new ReadOnlyCollection<VolumeInfo>(new[] { new VolumeInfo { Uri = deviceUri, VolumeName = deviceUri.AbsoluteUri, IsWritable = true } });
            this.EvaluateVolumeInfo();
            this.StartSync();
        }

        public override int VolumeCount
        {
            get { return this.volumes.Count; }
        }

        public override ReadOnlyCollection<VolumeInfo> Volumes
        {
            get { return this.volumes; }
        }

        public override void UpdateDeviceCapabilities(Uri deviceUri)
        {
            this.DeviceType = DeviceType.WifiDevice;
            this.DeviceCapabilities = (int)DeviceQueriedCapabilities.DEV_CAP_WRITEABLE;
            this.DeviceFSCapabilities = (int)DeviceFSOperation.DEV_OP_CAP_COPY_LOCAL_ONTO_DEVICE;
        }

        public override bool FolderExists(Uri folderUri)
        {
            throw new NotSupportedException();
        }

        public override bool FileExists(Uri filePath)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Downloads a file of the device, or uploads a local file to it; returns the target, or
        /// null when the upload failed or the download wrote no file. A failed download throws.
        /// </summary>
        public override string CopyFile(Uri sourceUri, Uri targetUri, IUIMediaItem mediaItem, int options, NMDataServicesLib.INMDSProgressCallback callback)
        {
            if (sourceUri == null)
            {
                throw new ArgumentNullException("sourceUri");
            }

            if (targetUri == null)
            {
                throw new ArgumentNullException("targetUri");
            }

            if (!sourceUri.IsFile)
            {
                this.service.Download(sourceUri, targetUri.LocalPath, (path, size, done) => true);
                return File.Exists(targetUri.LocalPath) ? targetUri.LocalPath : null;
            }

            bool uploaded = false;
            using (ManualResetEvent finished = new ManualResetEvent(false))
            {
                this.service.Upload(
                    targetUri,
                    sourceUri.LocalPath,
                    File.GetLastWriteTime(sourceUri.LocalPath),
                    cancelled => { uploaded = !cancelled; finished.Set(); },
                    failed => finished.Set(),
                    (path, size, done) => true);
                finished.WaitOne();
            }

            return uploaded ? targetUri.AbsoluteUri : null;
        }

        public override void SetWPDCallback(DeviceConnectorLib.IDCProgressCallback callback)
        {
            throw new NotSupportedException();
        }

        public override bool CreateFolder(Uri folderUri)
        {
            throw new NotSupportedException();
        }

        public override void DeleteFolder(Uri folderUri)
        {
            throw new NotSupportedException();
        }

        public override void DeleteFile(MediaKind mediaKind, Uri sourceUri)
        {
            this.service.Delete(sourceUri, null, null);
        }

        /// <summary>
        /// A device on the network is not ejected.
        /// </summary>
        public override void Eject()
        {
        }

        public override TranslationAndScore GetTranslatorPath(string placeholder, Uri volumeUri)
        {
            return null;
        }

        public override void EvaluateVolumeInfo()
        {
            this.InternalCurrentVolumeInfo = this.volumes[0];
        }

        /// <summary>
        /// Asks the device for its storage; the answer comes later, on another thread.
        /// </summary>
        public override void UpdateVolumeSpace()
        {
            this.service.GetDeviceInfo(
                this.DeviceUri,
                (name, webdavUrl, uuid, isVideoOnly, storage) =>
                {
                    this.volumes[0].TotalSpace = storage.Capacity;
                    this.volumes[0].FreeSpace = storage.Free;
                    this.TotalSpace = storage.Capacity;
                    this.FreeSpace = storage.Free;
                    this.OnDeviceInfo(name, webdavUrl, uuid, isVideoOnly, storage);
                },
                null);
        }
    }
}
