namespace Elnolin.Sdk.Helper
{
	/// <summary>
	/// Gives information about an error that occurred in a context.
	/// </summary>
	public enum ContextError
	{
		/// <summary>
		/// No error.
		/// </summary>
		None,

		/// <summary>
		/// There was error with burn operation.
		/// </summary>
		BurnFailed,

		/// <summary>
		/// There was an error with import operation.
		/// </summary>
		ImportFailed,

		/// <summary>
		/// There was an error with the operation CopyTo.
		/// </summary>
		CopyToFailed,

		/// <summary>
		/// The properties/details of linked to this item could not be fetched.
		/// </summary>
		FailedToGetInformation,

		/// <summary>
		/// There was an error with the operation of playto
		/// </summary>
		PlayToFailed
	}
}
