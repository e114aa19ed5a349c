namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// Marks a thumbnail provider that tests may drive.
    /// </summary>
    public interface ITestGlobalThumbnailProvider
    {
    }
}
