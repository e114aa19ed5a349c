/*
 * Product kinds an update can target; only the application kind exists.
 */
namespace BackItUp.LiveUpdate
{
	public enum enumProductType
	{
		enumProductType_App
	}
}
