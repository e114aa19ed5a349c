/*
 * Pairs each playback thread record with its zero-based position in the source sequence, so a
 * report sorted by another key can still show where each record was inserted.
 */
using System.Collections.Generic;
using System.Linq;

namespace DorleRex.Playback
{
    internal static class EnumerableExtensions
    {
        internal static IEnumerable<TKeyValue<int, PlaybackThreadEvents>> ToIndexedValues(this IEnumerable<PlaybackThreadEvents> enumerable)
        {
            return enumerable.Select((PlaybackThreadEvents value, int index) => new TKeyValue<int, PlaybackThreadEvents> { Key = index, Value = value });
        }
    }
}
