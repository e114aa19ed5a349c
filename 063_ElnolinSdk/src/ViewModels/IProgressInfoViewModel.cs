/*
 * Keeps IProgressInfo entries that callers add and remove, and exposes them for enumeration.
 */
using System.Collections.Generic;

namespace Elnolin.Sdk.ViewModels
{
    public interface IProgressInfoViewModel
    {
        void Add(IProgressInfo info);

        void Remove(IProgressInfo info);
        
        IEnumerable<IProgressInfo> ProgressInfoCollection { get; }
    }
}
