/*
 * Returns metadata as strings keyed by Property, and lists which keys exist.
 */
using System.Collections.Generic;

namespace Ellemex.Recode.Helper.Metadata
{
    public interface IMetadata
    {
        string GetProperty(Property property);

        IEnumerable<Property> Properties { get; }
    }
}
