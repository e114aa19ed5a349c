// Stand-in for SolutionExplorerCLI.SolutionExplorer, the catalogue of the maker's applications
// installed on this machine. The real catalogue is filled by the maker's installers; none of them
// has run here, so the catalogue holds no registration: it reports no application as installed and
// refuses to describe one that is not.
namespace SolutionExplorerCLI
{
    public class SolutionExplorer
    {
        internal SolutionExplorer(int callerApplicationId)
        {
            CallerApplicationId = callerApplicationId;
        }

        /// <summary>The application that opened the catalogue.</summary>
        public int CallerApplicationId { get; }

        /// <summary>Whether the application with this id is registered as installed.</summary>
        public bool IsInstalledApp(int applicationId)
        {
            return false;
        }

        /// <summary>The installation of an application; one that is not installed has none.</summary>
        public ApplicationInstallationInfo this[int applicationId]
        {
            get
            {
                if (!IsInstalledApp(applicationId))
                {
                    throw new SEInternalErrorException("Application " + applicationId + " is not installed");
                }
                return null;
            }
        }
    }
}
