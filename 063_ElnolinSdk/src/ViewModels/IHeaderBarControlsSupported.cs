/*
 * Exposes the header bar positions an implementation supports, as strings.
 */
using System.Collections.Generic;

namespace Elnolin.Sdk.ViewModels
{
    public interface IHeaderBarControlsSupported
    {
        IEnumerable<string> Positions { get; }
    }
}
