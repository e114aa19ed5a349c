namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// Where an item's creation time came from, as the library stores it (a byte; 0 is none).
    /// Extended is the first of the extended metadata dates, the next ones follow it; the file
    /// system's times come last (the same numbers as the library's ItemCreateTimeSource).
    /// </summary>
    public enum MediaObjectSource
    {
        Extended = 1,
        OsFileCreation = 4,
        OsFileModification = 5,
    }
}
