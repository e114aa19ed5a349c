namespace BIUCore.Native
{
    /// <summary>
    /// How the disc engine erases a rewritable disc: FAST blanks its table of contents only.
    /// </summary>
    public enum EraseMode
    {
        FAST
    }
}
