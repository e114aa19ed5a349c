namespace MiniHub
{
    /// <summary>
    /// Makes the connection through which an application lets the user pick media in the media
    /// browser (MiniHub).
    /// </summary>
    public static class MiniHubHelper
    {
        /// <summary>
        /// <paramref name="applicationToken"/> names the calling application to the browser.
        /// </summary>
        public static MiniHubStub CreateMiniHubStub(string applicationToken)
        {
            return new MiniHubStub(applicationToken);
        }
    }
}
