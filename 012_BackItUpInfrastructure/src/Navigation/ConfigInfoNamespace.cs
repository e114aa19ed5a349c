// BackItUp.ConfigInfo: imported by BackupNaviInfo.cs and SyncNaviInfo.cs, which use no type of it.
namespace BackItUp.ConfigInfo
{
}
