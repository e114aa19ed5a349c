namespace NorveBex.Model
{
    /// <summary>
    /// The file systems a drive can be formatted with.
    /// </summary>
    public enum FileSystem
    {
        NTFS,
        FAT32,
        exFAT,
    }
}
