/*
 * A mutable key–value pair whose parts can be set after construction.
 */
namespace Elnolin.Features.Playback
{
	public class TKeyValue<TKey, TValue>
	{
		public TKey Key
		{ get; set; }

		public TValue Value
		{ get; set; }
	}
}
