namespace Elnolin.Sdk.Helper
{
	/// <summary>
	/// Provides the categorization of the items for creating item views item source id
	/// </summary>
	public static class DeviceCategory
	{
		/// <summary>
		/// Host device
		/// </summary>
		public const string Host = "Host";

		/// <summary>
		/// Device
		/// </summary>
		public const string Device = "Device";

		/// <summary>
		/// PlayTo device
		/// </summary>
		public const string PlayTo = "PlayTo";
	}
}
