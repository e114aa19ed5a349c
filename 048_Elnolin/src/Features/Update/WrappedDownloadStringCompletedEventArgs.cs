/*
 * Event data for a completed string download, exposed through read-only properties that forward to
 * the wrapped framework arguments.
 */
namespace Elnolin.Features.Update
{
	using System;
	using System.Diagnostics.CodeAnalysis;
	using System.Net;

	[SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Justification = "COM")]
	public class WrappedDownloadStringCompletedEventArgs : EventArgs
	{
		private readonly DownloadStringCompletedEventArgs innerArgs;

		public WrappedDownloadStringCompletedEventArgs(DownloadStringCompletedEventArgs args)
		{
			this.innerArgs = args;
		}

		public bool Cancelled
		{
			get
			{
				return this.innerArgs.Cancelled;
			}
		}

		public Exception Error
		{
			get
			{
				return this.innerArgs.Error;
			}
		}

		public object UserState
		{
			get
			{
				return this.innerArgs.UserState;
			}
		}

		public string Result
		{
			// The inner Result throws if the download was cancelled or failed, so check Cancelled
			// and Error before reading it.
			get
			{
				return this.innerArgs.Result;
			}
		}
	}
}
