/*
 * Whether an update is delivered as a full setup or as a patch.
 */
namespace BackItUp.LiveUpdate
{
	public enum enumUpdateType
	{
		enumUpdateType_Setup,
		enumUpdateType_Patch
	}
}
