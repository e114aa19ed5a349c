/*
 * An empty marker interface; it asks nothing of the types that implement it.
 */
using System;

namespace Ellemex.Recode.Helper.JobProcessing
{
    public interface IEmbeddedJobs
    {
    }
}
