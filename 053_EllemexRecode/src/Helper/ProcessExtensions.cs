using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Ellemex.Recode.Helper
{
    /// <summary>
    /// The transcoder's out-of-process hosts (NMDllHost processes): which run, which one a task
    /// started, and ending it.
    /// </summary>
    public static class ProcessExtensions
    {
        private const string NMDllHostName = "NMDllHost";

        /// <summary>The ids of the hosts running now.</summary>
        public static IList<int> CurrentNMDllhost()
        {
            return Process.GetProcessesByName(NMDllHostName).Select(p => p.Id).ToList();
        }

        /// <summary>The id of a host running now that is not among the given ids; 0 when none.</summary>
        public static int NewCreateNMDllHost(IList<int> previousIds)
        {
            return CurrentNMDllhost().FirstOrDefault(id => !previousIds.Contains(id));
        }

        /// <summary>Ends the host with this id, if it still runs.</summary>
        public static void KillNMDllHostById(int id)
        {
            try
            {
                var process = Process.GetProcessById(id);
                if (string.Equals(process.ProcessName, NMDllHostName, StringComparison.OrdinalIgnoreCase))
                {
                    process.Kill();
                }
            }
            catch (ArgumentException)
            {
                // no longer running
            }
            catch (InvalidOperationException)
            {
            }
        }
    }
}
