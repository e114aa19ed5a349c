namespace BIUCore.Models
{
    /// <summary>
    /// How strongly a backup is compressed.
    /// </summary>
    public enum CompressLevel
    {
        UNSPECIFIED,
        None,
        NONE,
        Normal,
        NORMAL,
        HIGH,
        ECO,
        CatalogOnly,
        CL_Encrypt,
        InProgressCL,
        NO_COMPRESS_AND_GENERATE_NBI
    }
}
