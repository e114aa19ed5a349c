// BackItUp.Infrastructure.Formatter: imported by Models/UIBackupJobItem.cs, which uses no type of it.
namespace BackItUp.Infrastructure.Formatter
{
}
