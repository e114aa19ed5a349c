namespace SelleVan
{
    /// <summary>
    /// While IsSuspended is set, the project auto-saver skips its turn (ProjectAutoSaver).
    /// </summary>
    public static class AutoSaveGate
    {
        public static bool IsSuspended { get; set; }
    }
}
