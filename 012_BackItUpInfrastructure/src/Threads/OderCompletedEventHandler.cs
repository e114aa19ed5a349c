/*
 * Delegate signature for handlers that receive a sender and OderCompletedEventArgs.
 */
namespace BackItUp.Infrastructure.Threads
{
	public delegate void OderCompletedEventHandler(object sender, OderCompletedEventArgs args);
}
