/*
 * A drag source exposes the list of items being dragged.
 */
using System.Collections;

namespace BackItUp.Infrastructure.DND
{
	public interface IDragSource
	{
		IList Items { get; }
	}
}
