namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// How an object stands in the metadata store.
    /// </summary>
    public interface IDatabaseInfo
    {
        bool IsDeleted { get; }
    }
}
