namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// File helpers of the SDK. 048's cloud music playback names this class in a using alias only and calls
    /// no member of it, so it holds none.
    /// </summary>
    public static class FileUtils
    {
    }
}
