namespace BIUCore.Migration
{
    /// <summary>
    /// The steps of moving the old program version's data into this one.
    /// </summary>
    public enum JobMigrationContent
    {
        ScheduleBackup,
        ConfigFile,
        Jobs,
        Restorepoints
    }
}
