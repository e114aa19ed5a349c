namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// Tells listeners of a metadata store which span of change indexes a change covers.
    /// </summary>
    public interface IMetadataChangedEventArgs
    {
        long ChangeMetadataIndexStart { get; }

        long ChangeMetadataIndexEnd { get; }
    }
}
