namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// Adds metadata to the provider; registered through IGlobalMetadataProvider.AddAdder.
    /// </summary>
    public interface IMetadataAdder
    {
    }
}
