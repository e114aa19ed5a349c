namespace MiniHub.ViewModels
{
    /// <summary>
    /// Command-line values the browser hands to the programs it starts.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Starts the KnowHow guide without its start page.
        /// </summary>
        public const string NoStartingPage = "/NoStartingPage";
    }
}
