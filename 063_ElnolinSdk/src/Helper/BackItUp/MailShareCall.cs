/*
 * Asks the backup server to email a share link, writing the recipients, url, subject and message
 * into one JSON body in Start. A null message is stored as an empty string, while the other values
 * are sent as given. This class adds no parsing of the reply.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace Elnolin.Sdk.Helper.BackItUp
{
	public class MailShareCall : CloudCall
	{
		private const string MailShareUri = "/api/v1/mails/share";
		private string uri;
		private string subject;
		private string message;
		private IEnumerable<string> emails;

		[SuppressMessage("Microsoft.Design", "CA1054:UriParametersShouldNotBeStrings", MessageId = "0#")]
		public MailShareCall(string uri, string subject, string message, IEnumerable<string> emails)
		{
			this.uri = uri;
			this.subject = subject;
			this.message = message == null ? string.Empty : message;
			this.emails = emails;
		}

		public override Uri GetUri()
		{
			return new Uri(EllemexBackupServerUrl + MailShareUri);
		}

		public override void Start(Stream stream)
		{
			using (StreamWriter writer = new StreamWriter(stream))
			{
				IDictionary<string, object> item = new Dictionary<string, object>
					{
						{ "emails", emails },
						{ "url", uri },
						{ "subject", subject },
						{ "message", message }
					};

				SerializeJSObject(item, writer);
			}
		}
	}
}
