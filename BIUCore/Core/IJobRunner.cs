using System.Collections.Generic;
using BIUCore.Error;

namespace BIUCore.Core
{
    /// <summary>
    /// The work of one job's run, as the job manager starts and stops it.
    /// </summary>
    internal interface IJobRunner
    {
        /// <summary>The files that could not be handled.</summary>
        List<FailedFile> FailedFiles { get; }

        ErrorCode Run();

        void Stop();
    }
}
