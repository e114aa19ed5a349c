/*
 * String names for the AirBurn webservice: an instance name, one request name for each id in
 * AirBurnConstIds, a thumbnail mime type, and two file names.
 */
namespace Elnolin.Sdk.Helper
{
	/// <summary>
	/// names/mimetypes for AirBurn webservice.
	/// </summary>
	public static class AirBurnConstNames
	{
		public const string InstanceName = "Ellemex MediaHome";
		public const string GetDeviceInfo = "info";
		public const string GetDeviceDetails = "detail_info";
		public const string Browse = "browse";
		public const string GetThumbnails = "thumbnail_list";
		public const string GetFiles = "file_list";
		public const string GetMetadata = "metadata";
		public const string CancelAll = "cancel_all";
		public const string Disconnect = "disconnect";
		public const string DeleteFiles = "delete";
		public const string BlockFileChanges = "block_file_changes";
		/// <summary>
		/// From here on, the entries have no matching request id in AirBurnConstIds.
		/// </summary>
		public const string MimeTypeThumbnail = "thumbnail";
		public const string BrowseFileListName = "device_file_infos.mediasync";
		public const string GetMetadataFileName = "device_file_metadata.mediasync";
        public const string TransferData = "transfer_data";
    }
}
