/*
 * WCF REST contract of the phone file service. Each operation maps an HTTP method and a URI
 * template to a method, with JSON responses where a format is given. Most paths have a GET form
 * that takes its values from the URI and a POST form that receives the raw request body as a
 * Stream.
 */
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace NBWcfRestLib.Files
{
    /// <summary>
    /// REST endpoints of the file service for phones, relative to http://host:port/.
    /// </summary>
    [ServiceContract]
    public interface IFileTransfer
    {
        /// <summary>
        /// GET and POST on the same template are separate operations, told apart by the HTTP
        /// method.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "service_info", ResponseFormat = WebMessageFormat.Json)]
        ServiceInfo GetServiceInfoApi();

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "service_info", ResponseFormat = WebMessageFormat.Json)]
        ServiceInfo GetServiceInfoApiWithPost(Stream stream);

        [OperationContract]
        [WebGet(UriTemplate = "target_info", ResponseFormat = WebMessageFormat.Json)]
        TargetInfo GetTargetInfoApi();

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "target_info", ResponseFormat = WebMessageFormat.Json)]
        TargetInfo GetTargetInfoApiWithPost(Stream stream);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "connection_state", ResponseFormat = WebMessageFormat.Json)]
        WifiDeviceInformation SetConnectionState(Stream stream);

        [OperationContract]
        [WebGet(UriTemplate = "devices", ResponseFormat = WebMessageFormat.Json)]
        DeviceInfo[] GetDevicesApi();

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "devices/create", ResponseFormat = WebMessageFormat.Json)]
        DeviceInfo CreateDeviceApi(Stream stream);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "devices/delete", ResponseFormat = WebMessageFormat.Json)]
        DeviceInfo DeleteDeviceApi(Stream stream);

        /// <summary>
        /// The starred segment takes the rest of the URI, slashes included: files/phone1/DCIM/a.jpg
        /// gives deviceName phone1 and path DCIM/a.jpg. The file comes back as a raw stream, so no
        /// response format is set.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "files/{deviceName}/{*path}")]
        Stream DownloadApi(string deviceName, string path);

        /// <summary>
        /// Name keeps the two overloads apart, since operation names within one contract must be
        /// unique.
        /// </summary>
        [OperationContract(Name = "DownloadApiWithPost")]
        [WebInvoke(Method = "POST", UriTemplate = "files")]
        Stream DownloadApi(Stream stream);

        /// <summary>
        /// The stream is the whole request body; device and path come from the query string.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "files_put?device_name={deviceName}&path={path}")]
        void UploadApi(Stream stream, string deviceName, string path);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "files_create", ResponseFormat = WebMessageFormat.Json)]
        MetadataInfo CreateFileApi(Stream stream);

        /// <summary>
        /// offset is converted from the query string to a long, as in
        /// chunked_upload?upload_id=u1&amp;offset=1048576. A value that does not convert fails
        /// before the method runs.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "chunked_upload?upload_id={uploadId}&offset={offset}", ResponseFormat = WebMessageFormat.Json)]
        ChunkUploadInfo ChunkedUploadApi(Stream stream, string uploadId, long offset);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "commit_chunked_upload", ResponseFormat = WebMessageFormat.Json)]
        MetadataInfo CommitChunkedUploadApi(Stream requestStream);

        [OperationContract]
        [WebGet(UriTemplate = "metadata/{deviceName}/{*path}", ResponseFormat = WebMessageFormat.Json)]
        MetadataInfo GetMetadataApi(string deviceName, string path);

        /// <summary>
        /// Named apart from the GET overload for the same reason as DownloadApiWithPost.
        /// </summary>
        [OperationContract(Name = "GetMetadataApiWithPost")]
        [WebInvoke(Method = "POST", UriTemplate = "metadata", ResponseFormat = WebMessageFormat.Json)]
        MetadataInfo GetMetadataApi(Stream requestStream);

        /// <summary>
        /// The fileops operations all take their arguments from the request body and answer with
        /// metadata.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "fileops/copy", ResponseFormat = WebMessageFormat.Json)]
        MetadataInfo CopyFileApi(Stream requestStream);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "fileops/move", ResponseFormat = WebMessageFormat.Json)]
        MetadataInfo MoveFileApi(Stream requestStream);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "fileops/delete", ResponseFormat = WebMessageFormat.Json)]
        MetadataInfo DeleteFileApi(Stream requestStream);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "fileops/create_folder", ResponseFormat = WebMessageFormat.Json)]
        MetadataInfo CreateFolderApi(Stream requestStream);
    }
}
