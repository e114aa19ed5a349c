/*
 * Exposes the items a drag operation takes from its source.
 */
using System.Collections.Generic;
namespace BraveRex.Controls
{
    public interface IDragSource
    {
        System.Collections.IList Items { get; }
    }
}
