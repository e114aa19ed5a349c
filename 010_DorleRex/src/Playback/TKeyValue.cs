/*
 * Generic mutable key/value pair; the event log uses it to carry each record's original index.
 */
namespace DorleRex.Playback
{
    public class TKeyValue<TKey, TValue>
    {
        public TKey Key { get; set; }

        public TValue Value { get; set; }
    }
}
