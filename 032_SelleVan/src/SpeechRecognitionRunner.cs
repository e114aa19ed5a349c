namespace SelleVan
{
    /// <summary>
    /// The speech-recognition runner, set up once per process at start-up (App.OnStartup). No part
    /// holds a speech-recognition engine, so setting up has nothing to load; it only marks the
    /// runner ready.
    /// </summary>
    public static class SpeechRecognitionRunner
    {
        private static readonly object _lock = new object();

        public static bool IsInitialized { get; private set; }

        public static void EnsureInitialized()
        {
            lock (_lock)
            {
                IsInitialized = true;
            }
        }
    }
}
