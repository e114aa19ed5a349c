namespace Elnolin.Features.Update
{
	/// <summary>
	/// Listens to the update agent; UpdateListenerHost starts it once the dispatcher runs.
	/// </summary>
	public interface IUpdateListener
	{
		void StartListening();
	}
}
