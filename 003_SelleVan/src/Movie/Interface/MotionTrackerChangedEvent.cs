/*
 * Declares MotionTrackerChangedEvent, a CompositeWpfEvent whose payload is
 * MotionTrackerChangedEventArgs.
 */
using SelleVan.Common;

namespace SelleVan.Movie.Interface
{
    public class MotionTrackerChangedEvent : CompositeWpfEvent<MotionTrackerChangedEventArgs> { }
}
