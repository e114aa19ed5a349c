// Stand-in for SolutionExplorerCLI.SEInternalErrorException, the catalogue's error for a lookup it
// cannot answer (e.g. an application that is not installed).
namespace SolutionExplorerCLI
{
    public class SEInternalErrorException : SEGenericException
    {
        public SEInternalErrorException(string message)
            : base(message)
        {
        }
    }
}
