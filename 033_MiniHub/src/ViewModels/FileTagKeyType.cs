namespace MiniHub.ViewModels
{
    /// <summary>
    /// Key types of the library's file-tag rows (FileTag2.KeyType) that the tag browser reads: the
    /// rows keyed by a tag (PrimaryKey = the tag's key, the list = its files), the library's
    /// FileTagType.Tag.
    /// </summary>
    public enum FileTagKeyType
    {
        SmmLibFile = 1
    }
}
