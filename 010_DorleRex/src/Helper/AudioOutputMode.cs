namespace DorleRex.Helper
{
    /// <summary>
    /// Specifies the sound capture mode.
    /// </summary>
    public enum AudioOutputMode
    {
        /// <summary>
        /// Use the mode define within the Windows Settings.
        /// </summary>
        UseWindowsAudioSettings = 0,

        /// <summary>
        /// Use the default 2.0 Ellemex mode.
        /// </summary>
        EllemexSurround20 = 1,

        /// <summary>
        /// Use the AC3 2.0 mode.
        /// </summary>
        AC3SurroundCompatible20 = 2,

        /// <summary>
        /// Use the default 5.1 Ellemex mode.
        /// </summary>
        EllemexSurround51 = 3,

        /// <summary>
        /// Use the AC3 5.1 mode.
        /// </summary>
        AC3ProLogic51 = 4,

        /// <summary>
        /// Use the default 7.1 Ellemex mode.
        /// </summary>
        EllemexSurround71 = 5,

        /// <summary>
        /// Use the AC3 7.1 mode.
        /// </summary>
        AC3EX71 = 6,

        /// <summary>
        /// Use the optical output (SPDIF) mode.
        /// </summary>
        SPDIF = 7
    }
}
