// Stand-in for SolutionExplorerCLI.SEGenericException, the catalogue's base error.
using System;

namespace SolutionExplorerCLI
{
    public class SEGenericException : Exception
    {
        public SEGenericException(string message)
            : base(message)
        {
        }
    }
}
