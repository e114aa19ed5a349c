namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// A parameter that narrows a query for changed metadata.
    /// </summary>
    public interface IMetadataParameter
    {
    }
}
