using Ellemex.License;

namespace TorsaLia
{
	/// <summary>
	/// Application ids as the licence wrap takes them: the free tier of the duplicate finder is
	/// checked under the duplicate finder's own application id.
	/// </summary>
	public static class License_BusinessID
	{
		public const int LI_BIZ_DUPLICATE_FREETIER = (int)EllemexApplicationId.EllemexApp_EllemexDuplicateManager2028;
	}
}
