namespace SelleVan
{
    /// <summary>
    /// The speech-recognition runner, set up once per process at start-up (App.OnStartup). No part
    /// holds a speech-recognition engine, so there is nothing to set up.
    /// </summary>
    public static class SpeechRecognitionRunner
    {
        public static void EnsureInitialized()
        {
        }
    }
}
