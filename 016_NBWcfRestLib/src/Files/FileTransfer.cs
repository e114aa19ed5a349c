/*
 * Implements the file service's REST endpoints. Each instance serves requests through its
 * IncomingRequest and OutgoingResponse properties. Most endpoints first pass IsServiceAvailable,
 * then build a parameter object from the query string or JSON body and validate it with
 * CheckValid. Next they confine every resolved path to the device folder with
 * IsInsideDeviceFolder, and finally act through the operator classes or direct file calls.
 * Failures are reported by writing an ErrorCode through WriteWebReponseStatus and returning null.
 * GetMetadata and GetContent turn a resolved path into the MetadataInfo sent back.
 */
using System;
using System.IO;
using Alphaleonis.Win32.Filesystem;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Dispatcher;
using System.Linq;
using System.Collections.Specialized;

using NBWcfRestLib.WifiControl;
using NBNetworkLib;
using NBService;

using Path = Alphaleonis.Win32.Filesystem.Path;
using File = Alphaleonis.Win32.Filesystem.File;
using Directory = Alphaleonis.Win32.Filesystem.Directory;
using DirectoryInfo = Alphaleonis.Win32.Filesystem.DirectoryInfo;
using FileInfo = Alphaleonis.Win32.Filesystem.FileInfo;


namespace NBWcfRestLib.Files
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall)]
    class FileTransfer : IFileTransfer, INBWebServiceProvider, IDisposable
    {
        #region Constructor and Destructor

        public FileTransfer()
        {
        }

        ~FileTransfer()
        {
            Dispose(false);
        }

        /// <summary>
        /// Only the isDisposed flag is handled. The first call sets it, and any later call from
        /// Dispose or the finalizer returns at once.
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
            if (isDisposed)
                return;
            isDisposed = true;
        }

        #endregion

        /// <summary>
        /// Each instance holds its own ServiceInfo. BasePath, TempFolderName and MaxChunkSize are
        /// read from it, and the service-info endpoints call Refresh before returning it.
        /// </summary>
        private ServiceInfo FileServiceInfo = new ServiceInfo();

        private bool isDisposed = false;


        #region Public properties

        /// <summary>
        /// Reads through IncomingRequest, so IncomingRequest must be set before any endpoint that
        /// builds parameters from the query string runs.
        /// </summary>
        private NameValueCollection QueryParameters
        {
            get
            {
                return IncomingRequest.QueryParameters;
            }
        }
        /// <summary>
        /// QueryParameters, SetConnectionState and the not-found messages of the download endpoints
        /// read this request.
        /// </summary>
        public IListenerRequest IncomingRequest { get; set; }

        /// <summary>
        /// Status codes and the download content type are written to this response.
        /// </summary>
        public IListenerResponse OutgoingResponse { get; set; }

        #endregion

        /// <summary>
        /// Get service info api endpoint.
        /// </summary>
        /// <returns>ServiceInfo class.</returns>
        public ServiceInfo GetServiceInfoApi()
        {
            // The info endpoints skip IsServiceAvailable, so they answer even without a target
            // path or during a backup move, but they still record device activity.
            WifiStatus.Instance.UpdateDeviceOperationTime();
            FileServiceInfo.Refresh();

            return FileServiceInfo;
        }


        /// <summary>
        /// Get target info api endpoint.
        /// </summary>
        /// <returns>TargetInfo class.</returns>
        public TargetInfo GetTargetInfoApi()
        {
            WifiStatus.Instance.UpdateDeviceOperationTime();
            return new TargetInfo();
        }


        /// <summary>
        /// Get service info api endpoint.
        /// </summary>
        /// <returns>ServiceInfo class.</returns>
        public ServiceInfo GetServiceInfoApiWithPost(Stream stream)
        {
            // The posted stream is not read; the result is the same as for GetServiceInfoApi.
            WifiStatus.Instance.UpdateDeviceOperationTime();
            FileServiceInfo.Refresh();

            return FileServiceInfo;
        }

        /// <summary>
        /// Get target info api endpoint.
        /// </summary>
        /// <returns>TargetInfo class.</returns>
        public TargetInfo GetTargetInfoApiWithPost(Stream stream)
        {
            // The posted stream is not read; the result is the same as for GetTargetInfoApi.
            WifiStatus.Instance.UpdateDeviceOperationTime();
            return new TargetInfo();
        }

        /// <summary>
        /// Set device connection state endpoint.
        /// </summary>
        /// <returns>WifiDeviceInformation class.</returns>
        public WifiDeviceInformation SetConnectionState(Stream stream)
        {
            // When the service is unavailable, IsServiceAvailable has already written the status,
            // so null is returned directly; the other endpoints follow the same pattern.
            if (!IsServiceAvailable())
                return null;

            try
            {
                // hostIp stays empty when the request has no URL. Otherwise it is the host part of
                // the called URL, and it is passed to each WifiStatus callback below.
                string hostIp = String.Empty;
                if (IncomingRequest != null && IncomingRequest.Url != null)
                {
                    hostIp = IncomingRequest.Url.Host;
                    ServiceLogImpl.DefaultLogger.DebugFormat("====hostIp:{0}", hostIp);
                }

                // Passing null for the query collection makes ParseParameters read the JSON body,
                // even when the request also has a query string.
                WifiDeviceInformation deviceStatus = new WifiDeviceInformation(FileOpParams.ParseParameters(null, stream));
                ErrorCode errorCode = ErrorCode.OK;
                ServiceLogImpl.DefaultLogger.DebugFormat("====DeviceState:{0}", deviceStatus.DeviceState);
                // Each known state maps to one WifiStatus callback with the same three arguments.
                // Any other value sets InvalidParams, yet the parsed deviceStatus is still
                // returned.
                switch (deviceStatus.DeviceState)
                {
                    case WifiDeviceState.StateIsConnnected:
                        WifiStatus.Instance.OnDeviceConnected(hostIp, deviceStatus.Id, deviceStatus.ModelName);
                        break;
                    case WifiDeviceState.StateIsDisconnected:
                        WifiStatus.Instance.OnDeviceDisconnected(hostIp, deviceStatus.Id, deviceStatus.ModelName);
                        break;
                    case WifiDeviceState.StateIsBackingUp:
                        WifiStatus.Instance.OnBackupStarted(hostIp, deviceStatus.Id, deviceStatus.ModelName);
                        break;
                    case WifiDeviceState.StateIsRestoring:
                        WifiStatus.Instance.OnRestoreStarted(hostIp, deviceStatus.Id, deviceStatus.ModelName);
                        break;
                    case WifiDeviceState.StateIsRemoving:
                        WifiStatus.Instance.OnRemoveBackupStarted(hostIp, deviceStatus.Id, deviceStatus.ModelName);
                        break;
                    default:
                        errorCode = ErrorCode.InvalidParams;
                        break;
                }
                // Written for every state, OK included, so a successfully parsed request always
                // leaves a status on the response.
                WriteWebReponseStatus(errorCode);

                return deviceStatus;
            }
            catch (Exception)
            {
                // Any exception, including a body that LitJson cannot parse, returns null with no
                // status written.
                return null;
            }
        }

        /// <summary>
        /// List all devices endpoint.
        /// </summary>
        /// <returns>An array of DeviceInfo instance.</returns>
        public DeviceInfo[] GetDevicesApi()
        {
            if (!IsServiceAvailable())
                return null;

            try
            {
                // Every subfolder of the base path counts as a device, and the Where below drops
                // the temp folder. Example: folders phone1, tab2 and the temp folder give [phone1,
                // tab2].
                DirectoryInfo[] devices = new DirectoryInfo(FileServiceInfo.BasePath).GetDirectories();
                DeviceInfo[] deviceNames = null;
                // With no subfolders at all the result is null rather than an empty array; a base
                // path holding only the temp folder gives an empty array.
                if (devices != null && devices.Length > 0)
                {
                    deviceNames = devices.Select(item => {
                        return new DeviceInfo() { Name = item.Name };
                    }).Where(item => item.Name != FileServiceInfo.TempFolderName).ToArray();
                }

                return deviceNames;
            }
            catch (Exception)
            {
                // A missing base path or any I/O error also yields null, with no status written.
                return null;
            }
        }

        /// <summary>
        /// Create a device endpoint.
        /// </summary>
        /// <returns>DeviceInfo class.</returns>
        public DeviceInfo CreateDeviceApi(Stream stream)
        {
            if (!IsServiceAvailable())
                return null;

            // The device name comes from the query string, or from the JSON body when the query
            // string is empty.
            DeviceOpParams opParams = new DeviceOpParams(FileServiceInfo.BasePath, QueryParameters, stream);

            ErrorCode errorCode = opParams.CheckValid();
            if (errorCode != ErrorCode.OK)
            {
                WriteWebReponseStatus(errorCode);

                return null;
            }

            string path = opParams.DevicePath.LocalPath;
            // Passing the device folder as both arguments only tests that it lies below the base
            // path. Example: a device name of ".." survives trimming, resolves to the base path's
            // parent and is rejected with InvalidDeviceName.
            if (!IsInsideDeviceFolder(path, path))
            {
                WriteWebReponseStatus(ErrorCode.InvalidDeviceName);
                return null;
            }

            // If PathExists reports the device path, AlreadyExists is written and nothing is
            // created.
            if (UtilityFunctions.PathExists(path))
            {
                WriteWebReponseStatus(ErrorCode.AlreadyExists);
                return null;
            }

            try
            {
                UtilityFunctions.CreateDirectory(path);
                // The returned name is the trimmed device name from the parameters.
                return new DeviceInfo() { Name = opParams.DeviceName };
            }
            catch (IOException)
            {
                // Only IOException is mapped to Unknown here.
                WriteWebReponseStatus(ErrorCode.Unknown);
                return null;
            }
        }

        /// <summary>
        /// Delete a device endpoint.
        /// </summary>
        /// <returns>DeviceInfo class.</returns>
        public DeviceInfo DeleteDeviceApi(Stream stream)
        {
            if (!IsServiceAvailable())
                return null;

            DeviceOpParams opParams = new DeviceOpParams(FileServiceInfo.BasePath, QueryParameters, stream);

            ErrorCode errorCode = opParams.CheckValid();
            if (errorCode != ErrorCode.OK)
            {
                WriteWebReponseStatus(errorCode);

                return null;
            }

            string path = opParams.DevicePath.LocalPath;
            if (!IsInsideDeviceFolder(path, path))
            {
                WriteWebReponseStatus(ErrorCode.InvalidDeviceName);
                return null;
            }

            try
            {
                // A device folder that does not exist is not treated as an error: its DeviceInfo
                // is still returned.
                if (UtilityFunctions.PathExists(path))
                {
                    // The recursive delete removes the device folder together with everything in
                    // it.
                    Directory.Delete(path, true);
                }

                return new DeviceInfo() { Name = opParams.DeviceName };
            }
            catch (IOException)
            {
                WriteWebReponseStatus(ErrorCode.Unknown);
                return null;
            }
        }

        /// <summary>
        /// Get a file.
        /// </summary>
        public Stream DownloadApi(string deviceName, string path)
        {
            if (!IsServiceAvailable())
                return null;
            try
            {
                // Route values are used as given, without the trimming that OnePathOpParams
                // applies.
                if (string.IsNullOrEmpty(deviceName) || string.IsNullOrEmpty(path))
                {
                    WriteWebReponseStatus(ErrorCode.BadRequest);

                    return null;
                }

                // Whatever Path.Combine yields, including for a rooted path or one with ".."
                // segments, is checked against the device folder on the next line before any file
                // is touched.
                string fullPath = Path.Combine(FileServiceInfo.BasePath, deviceName, path);
                if (!IsInsideDeviceFolder(Path.Combine(FileServiceInfo.BasePath, deviceName), fullPath))
                {
                    WriteWebReponseStatus(ErrorCode.BadRequest);

                    return null;
                }
                // Only files are served. A directory at this path also gives NotFound, with the
                // requested URL in the message.
                if (!File.Exists(fullPath))
                {
                    string Reply = IncomingRequest.Url.AbsoluteUri;
                    string incorrect = string.Format("Request {0} not found!", Reply);

                    WriteWebReponseStatus(ErrorCode.NotFound, incorrect);
                    return null;
                }

                // The stream is returned open with read sharing, so other readers can still open
                // the file; this method does not close the stream.
                FileStream fileStream = File.Open(fullPath, FileMode.Open, FileAccess.Read, FileShare.Read);
                OutgoingResponse.ContentType = ".*";

                return fileStream;
            }
            catch (Exception)
            {
                // Any exception, such as the file being open for writing elsewhere, maps to
                // Unknown.
                WriteWebReponseStatus(ErrorCode.Unknown);
            }

            return null;
        }


        /// <summary>
        /// Get a file.
        /// </summary>
        public Stream DownloadApi(Stream stream)
        {
            if (!IsServiceAvailable())
                return null;
            try
            {
                // No CheckValid is called here. Device and path come from OnePathOpParams already
                // trimmed, and only emptiness is tested below. The body is read only when the
                // query string is empty.
                OnePathOpParams opParams = new OnePathOpParams(FileServiceInfo.BasePath, QueryParameters, stream);
                string deviceName = opParams.DeviceName;
                string path = opParams.WorkingPath;

                if (string.IsNullOrEmpty(deviceName) || string.IsNullOrEmpty(path))
                {
                    WriteWebReponseStatus(ErrorCode.BadRequest);

                    return null;
                }

                string fullPath = Path.Combine(FileServiceInfo.BasePath, deviceName, path);
                if (!IsInsideDeviceFolder(Path.Combine(FileServiceInfo.BasePath, deviceName), fullPath))
                {
                    WriteWebReponseStatus(ErrorCode.BadRequest);

                    return null;
                }
                if (!File.Exists(fullPath))
                {
                    string Reply = IncomingRequest.Url.AbsoluteUri;
                    string incorrect = string.Format("Request {0} not found!", Reply);

                    WriteWebReponseStatus(ErrorCode.NotFound, incorrect);
                    return null;
                }

                FileStream fileStream = File.Open(fullPath, FileMode.Open, FileAccess.Read, FileShare.Read);
                OutgoingResponse.ContentType = ".*";

                return fileStream;
            }
            catch (Exception)
            {
                WriteWebReponseStatus(ErrorCode.Unknown);
            }

            return null;
        }

        public void UploadApi(Stream stream, string deviceName, string path)
        {
            if (!IsServiceAvailable())
                return;
            try
            {
                // Parameters come only from the query string, because the body stream is the file
                // content copied below.
                OnePathOpParams opParams = new OnePathOpParams(FileServiceInfo.BasePath, QueryParameters);
                ErrorCode errorCode = opParams.CheckValid();
                if (errorCode != ErrorCode.OK)
                {
                    WriteWebReponseStatus(errorCode);

                    return;
                }

                // Space is checked after validation and before any file is created;
                // IsTargetSpaceEnough holds the threshold.
                if (!IsTargetSpaceEnough())
                {
                    WriteWebReponseStatus(ErrorCode.TargetNoEnoughFreeSpace);
                    return;
                }

                string savedPath = Path.Combine(opParams.DevicePath.LocalPath, opParams.WorkingPath);
                // The device folder must lie below the base path and savedPath inside the device
                // folder; otherwise the request fails with InvalidParams.
                if (!IsInsideDeviceFolder(opParams.DevicePath.LocalPath, savedPath))
                {
                    WriteWebReponseStatus(ErrorCode.InvalidParams);
                    return;
                }

                FileStream outputStream = null;

                // Missing parent folders are created first, so a path such as docs/sub/a.jpg works
                // on an empty device folder.
                UtilityFunctions.CreateDirectory(Path.GetDirectoryName(savedPath));
                // FileMode.Create replaces an existing file of the same name, and FileShare.None
                // keeps others from opening it during the copy.
                using (outputStream = File.Open(savedPath, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    stream.CopyTo(outputStream);
                    outputStream.Close();
                }
            }
            catch (Exception)
            {
                // A successful upload writes no status; only failures do, all as Unknown.
                WriteWebReponseStatus(ErrorCode.Unknown);
            }
        }

        /// <summary>
        /// Create a file.
        /// </summary>
        public MetadataInfo CreateFileApi(Stream stream)
        {
            if (!IsServiceAvailable())
                return null;
            try
            {
                OnePathOpParams opParams = new OnePathOpParams(FileServiceInfo.BasePath, QueryParameters, stream);
                ErrorCode errorCode = opParams.CheckValid();
                if (errorCode != ErrorCode.OK)
                {
                    WriteWebReponseStatus(errorCode);

                    return null;
                }

                if (!IsTargetSpaceEnough())
                {
                    WriteWebReponseStatus(ErrorCode.TargetNoEnoughFreeSpace);
                    return null;
                }

                string savedPath = Path.Combine(opParams.DevicePath.LocalPath, opParams.WorkingPath);
                if (!IsInsideDeviceFolder(opParams.DevicePath.LocalPath, savedPath))
                {
                    WriteWebReponseStatus(ErrorCode.InvalidParams);
                    return null;
                }

                FileStream outputStream = null;

                UtilityFunctions.CreateDirectory(Path.GetDirectoryName(savedPath));
                // File.Create makes an empty file, truncating any existing one. The handle is
                // closed before GetMetadata reads the file's size and time.
                using (outputStream = File.Create(savedPath))
                {
                    outputStream.Close();
                    // The metadata is for the path as requested, relative to the device folder.
                    return GetMetadata(opParams.DeviceName, opParams.WorkingPath, false);
                }
            }
            catch (Exception)
            {
            }

            // Exceptions fall through to here without any status written.
            return null;
        }

        public ChunkUploadInfo ChunkedUploadApi(Stream stream, String uploadId, long offset)
        {
            if (!IsServiceAvailable())
                return null;

            try
            {
                // A new ChunkUploader is built per request from FileServiceInfo. Init validates
                // uploadId and offset before the space check runs.
                ChunkUploader chunkUploader = new ChunkUploader(FileServiceInfo);
                ErrorCode errorCode = chunkUploader.Init(uploadId, offset);

                if (errorCode != ErrorCode.OK)
                {
                    WriteWebReponseStatus(errorCode);

                    return null;
                }

                if (!IsTargetSpaceEnough())
                {
                    WriteWebReponseStatus(ErrorCode.TargetNoEnoughFreeSpace);

                    return null;
                }

                // Exceptions thrown while the chunk is written are logged and reported as Unknown
                // by the catch below.
                return chunkUploader.UploadChunk(stream);
            }
            catch (Exception ex)
            {
                ServiceLogImpl.DefaultLogger.Debug("Exception", ex);
                WriteWebReponseStatus(ErrorCode.Unknown);
                return null;
            }

        }

        public MetadataInfo CommitChunkedUploadApi(Stream requestStream)
        {
            if (!IsServiceAvailable())
                return null;
            try
            {
                CommitChunkUploadParams opParams = new CommitChunkUploadParams(FileServiceInfo.BasePath, QueryParameters, requestStream);
                // Two checks run in order: first the commit parameters themselves, then
                // ChunkUploader.Init against them. Each failure writes its own code.
                ErrorCode errorCode = opParams.CheckValid();
                if (errorCode != ErrorCode.OK)
                {
                    WriteWebReponseStatus(errorCode);

                    return null;
                }

                ChunkUploader chunkUploader = new ChunkUploader(FileServiceInfo);

                errorCode = chunkUploader.Init(opParams);
                if (errorCode != ErrorCode.OK)
                {
                    WriteWebReponseStatus(errorCode);

                    return null;
                }

                MetadataInfo commitResult = chunkUploader.Commit();
                // A null commit result is reported as Unknown, and null is still returned.
                if (commitResult == null)
                {
                    WriteWebReponseStatus(ErrorCode.Unknown);
                }

                return commitResult;
            }
            catch (Exception)
            {
                // Exceptions return null with no status.
                return null;
            }
        }


        /// <summary>
        /// Get metadata of a file or folder endpoint.
        /// </summary>
        /// <returns>MetadataInfo class.</returns>
        public MetadataInfo GetMetadataApi(string deviceName, string path)
        {
            if (!IsServiceAvailable())
                return null;
            try
            {
                string listStr = QueryParameters["list"];
                // Listing is on only for a list value equal to "true" ignoring case. Example:
                // "TRUE" lists the contents, while "1" or a missing value does not.
                bool willListContent = !string.IsNullOrWhiteSpace(listStr) && String.Compare("true", listStr, true) == 0;
                // GetMetadata returns null without a status when the path is outside the device
                // folder or does not exist.
                return GetMetadata(deviceName, path, willListContent);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public MetadataInfo GetMetadataApi(Stream requestStream)
        {
            if (!IsServiceAvailable())
                return null;
            try
            {
                // No CheckValid is called here; a blank device name makes GetMetadata return null.
                MetaDataOpParams opParams = new MetaDataOpParams(FileServiceInfo.BasePath, QueryParameters, requestStream);

                return GetMetadata(opParams.DeviceName, opParams.WorkingPath, opParams.IsList);
            }
            catch (Exception)
            {
                // Only exceptions from building the parameters, such as a body that cannot be
                // parsed, are reported, as BadRequest.
                WriteWebReponseStatus(ErrorCode.BadRequest);
                return null;
            }
        }

        public MetadataInfo CopyFileApi(Stream requestStream)
        {
            if (!IsServiceAvailable())
                return null;
            try
            {
                // FromPath and ToPath are both combined with the device folder below.
                TwoPathOpParams opParams = new TwoPathOpParams(FileServiceInfo.BasePath, QueryParameters, requestStream);
                ErrorCode errorCode = opParams.CheckValid();
                if (errorCode != ErrorCode.OK)
                {
                    WriteWebReponseStatus(errorCode);

                    return null;
                }

                // Source and destination are both confined before CopyFileOperator is built.
                if (!IsInsideDeviceFolder(opParams.DevicePath.LocalPath, Path.Combine(opParams.DevicePath.LocalPath, opParams.FromPath))
                    || !IsInsideDeviceFolder(opParams.DevicePath.LocalPath, Path.Combine(opParams.DevicePath.LocalPath, opParams.ToPath)))
                {
                    WriteWebReponseStatus(ErrorCode.InvalidParams);

                    return null;
                }

                CopyFileOperator copyFileOp = new CopyFileOperator(opParams);
                // The order fixes the reported code: a missing source gives NotFound before an
                // existing destination can give AlreadyExists.
                if (!copyFileOp.IsSourceExist)
                {
                    WriteWebReponseStatus(ErrorCode.NotFound);

                    return null;
                }

                if (copyFileOp.IsTargetExist)
                {
                    WriteWebReponseStatus(ErrorCode.AlreadyExists);

                    return null;
                }

                if (copyFileOp.PerformOperation())
                {
                    // The metadata describes the new copy at ToPath.
                    return GetMetadata(opParams.DeviceName, opParams.ToPath, false);
                }

                WriteWebReponseStatus(ErrorCode.Unknown);
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public MetadataInfo MoveFileApi(Stream requestStream)
        {
            if (!IsServiceAvailable())
                return null;
            try
            {
                TwoPathOpParams opParams = new TwoPathOpParams(FileServiceInfo.BasePath, QueryParameters, requestStream);
                ErrorCode errorCode = opParams.CheckValid();
                if (errorCode != ErrorCode.OK)
                {
                    WriteWebReponseStatus(errorCode);

                    return null;
                }

                MoveFileOperator moveFileOp = new MoveFileOperator(opParams);
                // Confinement uses the operator's own resolved paths, so the checked paths are
                // exactly the ones the move will use.
                if (!IsInsideDeviceFolder(moveFileOp.DeviceRootFullPath, moveFileOp.FromFullPath)
                    || !IsInsideDeviceFolder(moveFileOp.DeviceRootFullPath, moveFileOp.ToFullPath))
                {
                    WriteWebReponseStatus(ErrorCode.InvalidParams);

                    return null;
                }
                if (!moveFileOp.IsSourceExist)
                {
                    WriteWebReponseStatus(ErrorCode.NotFound);

                    return null;
                }

                if (moveFileOp.IsTargetExist)
                {
                    WriteWebReponseStatus(ErrorCode.AlreadyExists);

                    return null;
                }

                // PerformOperation logs any exception and returns false, which becomes Unknown
                // here.
                if (moveFileOp.PerformOperation())
                {
                    return GetMetadata(opParams.DeviceName, opParams.ToPath, false);
                }

                WriteWebReponseStatus(ErrorCode.Unknown);
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public MetadataInfo DeleteFileApi(Stream requestStream)
        {
            if (!IsServiceAvailable())
                return null;

            // fileInfo is the single result: it is set before deleting and reset to null on any
            // failure.
            MetadataInfo fileInfo = null;
            try
            {
                OnePathOpParams opParams = new OnePathOpParams(FileServiceInfo.BasePath, QueryParameters, requestStream);
                ErrorCode errorCode = opParams.CheckValid();
                if (errorCode != ErrorCode.OK)
                {
                    WriteWebReponseStatus(errorCode);

                    return null;
                }

                DeleteFileOperator deleteFileOp = new DeleteFileOperator(opParams);
                if (!IsInsideDeviceFolder(deleteFileOp.DeviceRootFullPath, deleteFileOp.DeletingFullPath))
                {
                    WriteWebReponseStatus(ErrorCode.InvalidParams);

                    return null;
                }

                // CanPerform is false when nothing exists at the path; that case is reported as
                // InvalidParams, not NotFound.
                if (deleteFileOp.CanPerform)
                {
                    // Metadata is read before deleting because GetMetadata returns null once the
                    // path is gone.
                    fileInfo = GetMetadata(opParams.DeviceName, opParams.WorkingPath, false);
                    if (!deleteFileOp.PerformOperation())
                    {
                        fileInfo = null;
                        WriteWebReponseStatus(ErrorCode.Unknown);
                    }
                }
                else
                {
                    WriteWebReponseStatus(ErrorCode.InvalidParams);
                }
            }
            catch (Exception)
            {
                fileInfo = null;
                WriteWebReponseStatus(ErrorCode.Unknown);
            }

            return fileInfo;
        }

        public MetadataInfo CreateFolderApi(Stream requestStream)
        {
            if (!IsServiceAvailable())
                return null;

            try
            {
                OnePathOpParams opParams = new OnePathOpParams(FileServiceInfo.BasePath, QueryParameters, requestStream);

                ErrorCode errorCode = opParams.CheckValid();
                if (errorCode != ErrorCode.OK)
                {
                    WriteWebReponseStatus(errorCode);

                    return null;
                }

                CreateFolderOperator createFolderOp = new CreateFolderOperator(opParams);
                if (!IsInsideDeviceFolder(createFolderOp.DeviceRootFullPath, createFolderOp.CreatingFullPath))
                {
                    WriteWebReponseStatus(ErrorCode.InvalidParams);
                    return null;
                }
                // CreateFolderOperator.CanPerform reports true whatever is on disk, so the request
                // goes straight to PerformOperation.
                if (createFolderOp.CanPerform)
                {
                    if (createFolderOp.PerformOperation())
                    {
                        return GetMetadata(opParams.DeviceName, opParams.WorkingPath, false);
                    }

                    return null;
                }
                else
                {
                    WriteWebReponseStatus(ErrorCode.InvalidParams);
                    return null;
                }
            }
            catch (Exception)
            {
                // Exceptions from creating the folder return null with no status written.
                return null;
            }
        }

        /// <summary>
        /// Any exception from ErrorCodeHelper is swallowed, so a failed status write never turns
        /// into an exception in the calling endpoint.
        /// </summary>
        private void WriteWebReponseStatus(ErrorCode code, string description = null)
        {
            try
            {
                ErrorCodeHelper.Instance.WriteWebResponse(OutgoingResponse, code, description);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Check the device folder lies directly within the base path and the
        /// given path lies within (or is) that device folder.
        /// </summary>
        private bool IsInsideDeviceFolder(string deviceRoot, string fullPath)
        {
            try
            {
                char[] separators = { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
                // GetFullPath collapses "." and ".." segments. Trimming separators and then adding
                // exactly one makes the prefix test match whole folder names. Example: base
                // C:\Data becomes C:\Data\, which C:\Data2\x does not start with.
                string basePath = Path.GetFullPath(FileServiceInfo.BasePath).TrimEnd(separators) + Path.DirectorySeparatorChar;
                string root = Path.GetFullPath(deviceRoot).TrimEnd(separators);
                string target = Path.GetFullPath(fullPath).TrimEnd(separators);

                // The device folder must start with the base path plus separator, so it lies below
                // it at any depth. The target must equal the device folder or start with it plus
                // separator. Example: root C:\Data\phone1 and target
                // C:\Data\phone1\..\phone2\a.txt normalize to C:\Data\phone2\a.txt, which fails.
                // Comparisons ignore case.
                return root.StartsWith(basePath, StringComparison.OrdinalIgnoreCase)
                    && (String.Equals(target, root, StringComparison.OrdinalIgnoreCase)
                        || target.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase));
            }
            catch (Exception)
            {
                // Any exception, such as a malformed path, counts as outside.
                return false;
            }
        }

        /// <summary>
        /// Check file/directory in the specific location. Call this function 
        /// won't update device activity time or reset which device is in focus.
        /// </summary>
        private MetadataInfo GetMetadata(string deviceName, string relativePath, bool willListContent)
        {
            // A blank device name yields null, so callers passing unvalidated input never get
            // metadata for the base path itself.
            if (String.IsNullOrWhiteSpace(deviceName))
                return null;

            try
            {
                // A null relative path means the device folder itself.
                string fullPath = Path.Combine(FileServiceInfo.BasePath, deviceName, relativePath == null ? "" : relativePath);
                if (!IsInsideDeviceFolder(Path.Combine(FileServiceInfo.BasePath, deviceName), fullPath))
                    return null;
                // RealPath keeps the resolved full path, so GetContent can list the folder without
                // rebuilding it.
                MetadataInfo fileInfo = new MetadataInfo() { DeviceName = deviceName, RelativePath = relativePath, RealPath = fullPath };

                // Directories are tested before files, so a directory gets IsDir and a modified
                // time but no FileSize.
                if (Directory.Exists(fullPath))
                {
                    fileInfo.IsDir = true;
                    DirectoryInfo info = new DirectoryInfo(fullPath);
                    // Times are the last-write time in UTC, formatted with
                    // Constant.TimeStringFormat.
                    fileInfo.ModifiedTime = info.LastWriteTimeUtc.ToString(Constant.TimeStringFormat);
                    // Contents is filled only when requested, and only for directories.
                    if (willListContent)
                        fileInfo.Contents = GetContent(fileInfo);
                }
                else if (File.Exists(fullPath))
                {
                    fileInfo.IsDir = false;
                    FileInfo info = new FileInfo(fullPath);
                    // FileSize is the file length in bytes.
                    fileInfo.FileSize = info.Length;
                    fileInfo.ModifiedTime = info.LastWriteTimeUtc.ToString(Constant.TimeStringFormat);
                }
                else
                {
                    // A path that is neither a directory nor a file gives null, the same as any
                    // exception.
                    return null;
                }

                return fileInfo;
            }
            catch (Exception)
            {
            }
            return null;
        }

        private MetadataInfo[] GetContent(MetadataInfo folder)
        {
            try
            {
                if (!folder.IsDir)
                    return null;

                DirectoryInfo info = new DirectoryInfo(folder.RealPath);

                // Children keep paths relative to the device folder. Example: folder docs with
                // child a.txt gives RelativePath docs\a.txt; at the device root the child is just
                // a.txt.
                string currentPath = folder.RelativePath == null ? "" : folder.RelativePath;
                // Only one level is listed: each child is looked up with listing off, subfolders
                // first and then files. A child that disappears before its lookup becomes a null
                // entry.
                return info.GetDirectories().Select(item => GetMetadata(folder.DeviceName, 
                    Path.Combine(currentPath, item.Name), false)).Concat(info.GetFiles().Select(item =>
                    GetMetadata(folder.DeviceName, Path.Combine(currentPath, item.Name), false))).ToArray();
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Determine service is available: 
        /// 1. Storage path is set
        /// 2. PC is not moving backup.
        /// </summary>
        private bool IsServiceAvailable()
        {
            try
            {
                // The checks run in order: the target path must be set, or BasePathNotSet is
                // written. Then no backup move may be in progress, or Busy is written. Device
                // activity is recorded only when both pass.
                if (string.IsNullOrWhiteSpace(ServiceInfo.GetTargetPath()))
                {
                    WriteWebReponseStatus(ErrorCode.BasePathNotSet);

                    return false;
                }

                if (WifiStatus.Instance.IsPCMovingBackup)
                {
                    WriteWebReponseStatus(ErrorCode.Busy);
                    return false;
                }

                // Every request that passes this check counts as device activity, including
                // requests that later fail validation.
                WifiStatus.Instance.UpdateDeviceOperationTime();

                return true;
            }
            catch (Exception)
            {
                // An exception returns false without writing a status.
                return false;
            }
        }

        private bool IsTargetSpaceEnough()
        {
            try
            {
                // Free space for the target path must be strictly more than three chunks. Example:
                // a MaxChunkSize of 4 MiB requires more than 12 MiB free, and exactly 12 MiB
                // fails.
                if (TargetInfo.GetAvailableFreeSpace(ServiceInfo.GetTargetPath()) > (FileServiceInfo.MaxChunkSize * 3))
                {
                    return true;
                }
            }
            catch (Exception)
            {
            }

            // Any exception counts as not enough space.
            return false;
        }


        /// <summary>
        /// Closes and disposes this instance.
        /// </summary>
        public void Close()
        {
            Dispose();
        }

        public void Dispose()
        {
            Dispose(true);
            // SuppressFinalize keeps the finalizer from calling Dispose(false) after an explicit
            // dispose.
            GC.SuppressFinalize(this);
        }
    }
}
