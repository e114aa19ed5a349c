/*
 * Integer request ids; each shares its member name with a string in AirBurnConstNames.
 */
namespace Elnolin.Sdk.Helper
{
	/// <summary>
	/// Request ids for AirBurn webservice
	/// </summary>
	public static class AirBurnConstIds
	{
		public const int GetDeviceInfo = 100;
		public const int GetDeviceDetails = 101;
		public const int Browse = 102;
		public const int GetThumbnails = 103;
		public const int GetFiles = 104;
		public const int GetMetadata = 105;
		/// <summary>
		/// The numbering skips 106, so CancelAll is 107.
		/// </summary>
		public const int CancelAll = 107;
		public const int Disconnect = 108;
		public const int DeleteFiles = 109;
		public const int BlockFileChanges = 110;
    }
}
