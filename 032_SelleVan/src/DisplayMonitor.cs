namespace SelleVan
{
    /// <summary>
    /// Puts the display back as the user had it when the program ends (App.OnExit). Nothing in this
    /// program changes the display, so there is nothing to restore.
    /// </summary>
    public static class DisplayMonitor
    {
        public static void RestoreToUserSetting()
        {
        }
    }
}
