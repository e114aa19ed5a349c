namespace Elnolin.Sdk.Burning.BurnApi.Model
{
    /// <summary>
    /// A file of a data compilation: its name on the disc, the file it is read from and its size.
    /// </summary>
    public interface IVXSNode
    {
        string Name { get; }

        string SourcePath { get; }

        /// <summary>
        /// In bytes; for a folder, the total of everything under it.
        /// </summary>
        long Size { get; }
    }
}
