namespace BraveRex
{
    /// <summary>
    /// The message box that App names as MessageBox; App shows none itself.
    /// </summary>
    public static class CustomMessageBox
    {
    }
}
