/*
 * Describes the revoke request: an empty-body post to the revoke endpoint that is never queued.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Elnolin.Sdk.Helper.BackItUp {
	public class RevokeCall : CloudCall {
		private const string RevokeUri = "/api/v1/auth/ncs/revoke";

		public override bool CanBeQueued {
			get { return false; }
		}

		public override Uri GetUri() {
			return new Uri(EllemexBackupServerUrl + RevokeUri);
		}
	}
}
