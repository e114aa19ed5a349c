/*
 * Records one media object id replaced by another, with the time of the change.
 */
using System;

namespace Ellemex.Framework.SmmContracts
{
    public class MediaObjectIdChange : IMediaObjectIdChange
    {
        public MediaObjectId OldValue { get; set; }

        public MediaObjectId NewValue { get; set; }

        public DateTime Timestamp { get; set; }
    }
}
