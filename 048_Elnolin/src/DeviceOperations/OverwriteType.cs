namespace Elnolin.DeviceOperations
{
    /// <summary>
    /// The user's last answer to "replace the existing file?"; the Remember/ForAll answers are used
    /// for the following files without asking again.
    /// </summary>
    public enum OverwriteType
    {
        None,
        Unknown,
        YesThisTimeOnly,
        YesAndRemember,
        NoThisTimeOnly,
        NoAndRemember,
        ReplaceOnce,
        ReplaceForAll,
        SkipOnce,
        SkipForAll
    }
}
