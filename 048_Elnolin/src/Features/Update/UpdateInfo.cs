namespace Elnolin.Features.Update
{
	using EllemexUpdate.Interop;

	/// <summary>
	/// One update as the update agent describes it (UpdateAgentExtensions.GetUpdateInfo fills it).
	/// </summary>
	public struct UpdateInfo
	{
		public Ellemex.License.EllemexApplicationId AppId;

		public string Productcode;

		public string Upgradecode;

		public uint VersionUpper;

		public uint VersionLower;

		public uint Flags;

		public ulong Size;

		public IUpdate Update;
	}
}
