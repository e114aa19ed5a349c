namespace BackItUp.Modules.Backup
{
    /// <summary>
    /// The guide's error contexts of the file backup; 0 for none.
    /// </summary>
    public enum EllemexGuide_ErrorCommandEnum
    {
        NoError = 0
    }
}
