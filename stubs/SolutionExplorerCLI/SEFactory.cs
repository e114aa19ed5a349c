// Stand-in for SolutionExplorerCLI.SEFactory, the factory of the maker's installed-application
// catalogue (SolutionExplorer).
namespace SolutionExplorerCLI
{
    public static class SEFactory
    {
        /// <summary>Opens the catalogue on behalf of the calling application.</summary>
        public static SolutionExplorer CreateSolutionExplorerInstance(int callerApplicationId)
        {
            return new SolutionExplorer();
        }
    }
}
