namespace Elnolin.Features.Update
{
	/// <summary>
	/// The thread an update listener runs on; an update context hands its start action to it
	/// (UpdateContextBase.StartListeningAction). The hub's code calls no member of it.
	/// </summary>
	public interface IUpdateListenerThread
	{
	}
}
