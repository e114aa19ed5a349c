/*
 * Two steps of an OAuth code flow. OAuthCall1 posts email and password as JSON to a connect
 * address whose query names the client, this machine and the caller's redirect URL, and reads
 * redirect_url back. OAuthCall2 takes a URI that has a query part and sends that query, with the
 * client credentials, as a form body to the token endpoint. It then reads the token type and
 * access token from the top level of the reply.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;

namespace Elnolin.Sdk.Helper.BackItUp {
    /// <summary>
    /// First cloud specific call in OAuth authentication. If succeeded read the redirect uri to compose the next call.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Auth")]
	public class OAuthCall1 : CloudCall {
		private const string ClientId = "YOUR_CLIENT_ID";

		private string url;

		private string email;

		private string password;

		public string Redirect { get; private set; }

		public override bool CanBeQueued {
			get { return false; }
		}

		[SuppressMessage("Microsoft.Design", "CA1054:UriParametersShouldNotBeStrings", MessageId = "0#")]
		public OAuthCall1(string url, string email, string password) {
			this.url = url;
			this.email = email;
			this.password = password;
		}

		/// <summary>
		/// The placeholders are {3} the base address, {0} the client id, {1}
		/// Environment.MachineName and {2} the url given to the constructor, each inserted as it
		/// is.
		/// </summary>
		public override Uri GetUri() {
			return new Uri(string.Format(CultureInfo.CurrentCulture,
				"{3}/connect?client_id={0}&response_type=code&display=popup&client_name={1}&redirect_uri={2}",
				ClientId, Environment.MachineName, this.url, EllemexBackupServerUrl));
		}

		public override void Start(Stream stream) {
			using(var writer = new StreamWriter(stream)) {
				var jsObject = new Dictionary<string, Object>() {
					{ "email", this.email },
					{ "password", this.password }
				};
				this.SerializeJSObject(jsObject, writer);
			}

		}

		/// <summary>
		/// This reply is judged by its "status" entry, which must be a long, not by "code".
		/// Redirect is read from the top level only when that status maps to Ok.
		/// </summary>
		public override void End(Stream stream, long length) {
			using(var reader = new StreamReader(stream)) {
				IDictionary<string, Object> jsObject = new Dictionary<string, Object>();
				this.DeserializeJSObject(jsObject, reader);
				int result = (int)((Int64)jsObject["status"]);
				if(Enum.IsDefined(typeof(CallResult), result)) {
					this.Result = (CallResult)result;
				} else {
					this.Result = CallResult.Unknown;
				}
				if(this.Result == CallResult.Ok) {
					this.Redirect = (string)jsObject["redirect_url"];
				}
			}
			base.End(stream, length);
		}
	}

	[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Auth")]
	public class OAuthCall2 : CloudCall {
		private const string AuthorizationUri = "/api/v1/oauth/token";

		private const string RequestData = "client_id={0}&client_secret={1}&grant_type=authorization_code&{2}&redirect_uri={3}";

		private const string ClientId = "YOUR_CLIENT_ID";

		private const string ClientSecret = "YOUR_CLIENT_SECRET";

		private string redirect;

		private string query;

		public string TokenType { get; private set; }

		public string AccessToken { get; private set; }

		[SuppressMessage("Microsoft.Design", "CA1054:UriParametersShouldNotBeStrings", MessageId = "0#")]
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
		public OAuthCall2(string uri) {
			var index = uri.IndexOf('?');
			this.redirect = uri.Substring(0, index);
			this.query = uri.Substring(index + 1);
		}

		public override Uri GetUri() {
			return new Uri(EllemexBackupServerUrl + AuthorizationUri);
		}

		public override string GetContentType() {
			return CloudCall.ContentTypeForm;
		}

		public override void Start(Stream stream) {
			using(var writer = new StreamWriter(stream)) {
				// The query goes in as one part, so for the example above the body reads
				// client_id=...&client_secret=...&grant_type=authorization_code&code=x&redirect_uri=cb.
				string content = string.Format(CultureInfo.CurrentCulture, RequestData,
					ClientId, ClientSecret, this.query, this.redirect);
				writer.Write(content);
			}
		}

		public override void End(Stream stream, long length) {
			using(var reader = new StreamReader(stream)) {
				IDictionary<string, Object> jsObject = new Dictionary<string, Object>();
				this.DeserializeJSObject(jsObject, reader);
				// No code entry is read here; the presence of both token keys alone decides
				// between Ok and Unauthorized.
				if(jsObject.ContainsKey("token_type") && jsObject.ContainsKey("access_token")) {
					this.TokenType = (string)jsObject["token_type"];
					this.AccessToken = (string)jsObject["access_token"];
					this.Result = CallResult.Ok;
				} else {
					this.Result = CallResult.Unauthorized;
				}
			}
			base.End(stream, length);
		}
	}
}
