// Stand-in for Prism 4 (Microsoft.Practices.Prism), which no registry serves: only the members the backup program calls.
using System;

namespace Microsoft.Practices.Prism.Regions
{
    /// <summary>
    /// The outcome of a navigation request: true on success, false when it failed, with the error if any.
    /// </summary>
    public class NavigationResult
    {
        public NavigationResult(NavigationContext context, bool? result)
        {
            Context = context;
            Result = result;
        }

        public NavigationResult(NavigationContext context, Exception error)
        {
            Context = context;
            Error = error;
            Result = false;
        }

        public bool? Result { get; private set; }

        public Exception Error { get; private set; }

        public NavigationContext Context { get; private set; }
    }
}
