namespace Elnolin.Sdk.Composition
{
	/// <summary>
	/// Interface for passing taskbar item : Prio1/Prio2/Prio3.
	/// </summary>
	public interface ITaskbarItemBase
	{
		/// <summary>
		/// Gets the Prio1 item.
		/// </summary>
		IPrio1TaskbarItemDescription Prio1 { get; }

		/// <summary>
		/// Gets the Prio2 item.
		/// </summary>
		ITaskbarItemDescription Prio2 { get; }

		/// <summary>
		/// Gets the Prio3 item.
		/// </summary>
		ITaskbarItemDescription Prio3 { get; }
	}
}
