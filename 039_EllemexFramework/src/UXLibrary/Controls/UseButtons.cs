namespace Ellemex.Framework.UXLibrary.Controls
{
	/// <summary>
	/// Keeps predefined set of buttons
	/// </summary>
	public static class UseButtons
	{
		/// <summary>
		/// Contains buttons: Ok.
		/// </summary>
		public static readonly PredefinedButtonId[] Ok = { PredefinedButtonId.Ok };

		/// <summary>
		/// Contains buttons: Ok, Cancel.
		/// </summary>
		public static readonly PredefinedButtonId[] OkCancel = { PredefinedButtonId.Ok, PredefinedButtonId.Cancel };

		/// <summary>
		/// Contains buttons: Cancel, TryAgain, Continue.
		/// </summary>
		public static readonly PredefinedButtonId[] CancelTryContinue = { PredefinedButtonId.Cancel, PredefinedButtonId.TryAgain, PredefinedButtonId.Continue };

		/// <summary>
		/// Contains buttons: Yes, No.
		/// </summary>
		public static readonly PredefinedButtonId[] YesNo = { PredefinedButtonId.Yes, PredefinedButtonId.No };

		/// <summary>
		/// Contains buttons: Yes, No, Cancel.
		/// </summary>
		public static readonly PredefinedButtonId[] YesNoCancel = { PredefinedButtonId.Yes, PredefinedButtonId.No, PredefinedButtonId.Cancel };

		/// <summary>
		/// Contains buttons: Ok, Cancel, TryAgain.
		/// </summary>
		public static readonly PredefinedButtonId[] OkCancelTryAgain = { PredefinedButtonId.Ok, PredefinedButtonId.Cancel, PredefinedButtonId.TryAgain };

		/// <summary>
		/// Contains buttons: Retry, Cancel
		/// </summary>
		public static readonly PredefinedButtonId[] RetryCancel = { PredefinedButtonId.Retry, PredefinedButtonId.Cancel };
	}
}
