namespace Ellemex.Framework.GlobalMetadataStore
{
    /// <summary>
    /// Manager of transaction numbers, held by the adapter for its owner
    /// </summary>
    class TransactionNumberManager
    {
    }
}
