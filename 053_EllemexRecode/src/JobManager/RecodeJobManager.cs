using System;

namespace Ellemex.Recode.JobManager
{
    public class RecodeJobManager
    {
    }
}
