namespace Ellemex.MediaLibrary
{
    /// <summary>
    /// UI automation ids of library entries that have no name of their own to build one from.
    /// </summary>
    public static class AutomationId
    {
        /// <summary>
        /// A group (e.g. a place group) in the sidebar.
        /// </summary>
        public const string GroupName = "GroupName";
    }
}
