using EllemexAINative;

namespace CymeLix.NET.NativeLayer
{
    /// <summary>
    /// Sets up the native AI layer once per process and reports the service address it uses.
    /// </summary>
    public static class GlobalInitializer
    {
        private static AINativeWrapper.GLOBALCONFIG _config;

        public static AINativeWrapper.CURRENTGLOBALCONFIG CurrentConfig
        {
            get
            {
                return new AINativeWrapper.CURRENTGLOBALCONFIG { AIBaseAddress = EllemexAIEngine.BaseAddress };
            }
        }

        public static void Initialize(AINativeWrapper.GLOBALCONFIG config)
        {
            _config = config;
        }

        public static void Initialize(bool useTestServer)
        {
            Initialize(new AINativeWrapper.GLOBALCONFIG { AutoDetectService = !useTestServer });
        }

        public static void Cleanup()
        {
            _config = default(AINativeWrapper.GLOBALCONFIG);
        }
    }
}
