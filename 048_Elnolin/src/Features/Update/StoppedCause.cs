namespace Elnolin.Features.Update
{
	/// <summary>
	/// Why the update agent stopped (StoppedEventArgs). The hub's code names no member.
	/// </summary>
	public enum StoppedCause
	{
	}
}
