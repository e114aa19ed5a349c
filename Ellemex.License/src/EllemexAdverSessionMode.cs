namespace Ellemex.License
{
    /// <summary>How an advertising session shows its messages. Automatic is another caller's name for NASM_AUTO_DISPLAY_MESSAGES.</summary>
    public enum EllemexAdverSessionMode
    {
        NASM_INVALID = 0,
        NASM_AUTO_DISPLAY_MESSAGES = 1,
        Automatic = NASM_AUTO_DISPLAY_MESSAGES,
        EllemexAdverSessionModeSilent = 2,
        EllemexAdver_Session_Mode_Full = 3,
        kEllemexAdverSessionModeModal = 4,
        ELLEMEX_ADVER_SESSION_MODE_ALLOW_ACTIVATION = 5,
        ELLEMEX_ADVER_SESSIONMODE_TRANSCODE = 6,
        NASM_RecodePlus = 7,
        NAD_SESSION_ARCADE = 8,
    }
}
