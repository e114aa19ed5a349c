using System;

namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// One change of a media object's id (a rename or move): the id it had, the id it has now, and when.
    /// </summary>
    public interface IMediaObjectIdChange
    {
        MediaObjectId OldValue { get; set; }

        MediaObjectId NewValue { get; set; }

        DateTime Timestamp { get; set; }
    }
}
