using System;
using System.Collections.Generic;

namespace SelleVan.Editing
{
    /// <summary>
    /// The add-media requests a loader waits for, by request id.
    /// </summary>
    public class AddMediaSenders : HashSet<Guid>
    {
    }
}
