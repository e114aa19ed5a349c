/*
 * Describes the logout request: an empty-body post to the logout endpoint that is never queued;
 * End only runs the callback.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Elnolin.Sdk.Helper.BackItUp {
	[SuppressMessage("Microsoft.Naming", "CA1726:UsePreferredTerms", MessageId = "Logout")]
	public class LogoutCall : CloudCall {
		private const string LogoutUri = "/api/v1/auth/ncs/logout";

		public override bool CanBeQueued {
			get { return false; }
		}

		public override Uri GetUri() {
			return new Uri(EllemexBackupServerUrl + LogoutUri);
		}
	}
}
