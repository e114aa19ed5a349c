namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// Kinds of ids that are not files in a folder. The value is stored as the FolderId, so the
    /// values are negative and never meet the id of a real folder.
    /// </summary>
    public enum MediaObjectIdType
    {
        Face = -1,
        Person = -2,
        Group = -3,
    }
}
