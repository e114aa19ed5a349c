namespace Elnolin.Sdk.Helper
{
	/// <summary>
	/// Informs the Caller of CurrentItemViewModelChanged how the executable state is determined.
	/// </summary>
	public enum CanExecuteEvaluation
	{
		/// <summary>
		/// The executable status is available immediately.
		/// </summary>
		Synchronous,

		/// <summary>
		/// The executable status becomes available later.
		/// </summary>
		Asynchronous
	}
}
