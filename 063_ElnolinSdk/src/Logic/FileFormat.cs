namespace Elnolin.Sdk.Logic
{
    /// <summary>
    /// The file formats of the SDK's logic. 048's backup view names it in a using alias only and reads no
    /// member of it, so it holds none.
    /// </summary>
    public enum FileFormat
    {
    }
}
