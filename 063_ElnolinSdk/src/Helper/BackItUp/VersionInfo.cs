/*
 * Requests for account setup. RegisterUerCall and ResetPasswordCall post JSON to the registration
 * and password-renew endpoints and record only Result, Reason and Details from the reply.
 * GetCountriesCall and GetLanguagesCall fetch XML lists with GET from a fixed absolute address
 * instead of the base address, and collect (value, label) pairs. Each End parses first and runs
 * the callback last.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Xml;

namespace Elnolin.Sdk.Helper.BackItUp {
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Uer")]
	public class RegisterUerCall : CloudCall {
		private const string RegisterUri = "/api/v1/auth/ncs/register";

		private string email;

		private string password;
        private string firstName;
        private string lastName;
		private string country;
		private string language;

		public override bool CanBeQueued {
			get { return false; }
		}

        public RegisterUerCall(string email, string password, string firstName, string lastName, string country, string language)
        {
            this.email = email;
            this.password = password;
            this.firstName = firstName;
            this.lastName = lastName;
			this.country = country;
			this.language = language;
        }

		public override Uri GetUri() {
			return new Uri(EllemexBackupServerUrl + RegisterUri);
		}

		/// <summary>
		/// Email, password and country are always included; lang, firstname and lastname are added
		/// only when non-empty.
		/// </summary>
		public override void Start(Stream stream) {
			using(var writer = new StreamWriter(stream)) {
				var jsObject = new Dictionary<string, Object>() {
					{ "email", this.email },
					{ "password", this.password },
                    { "country", this.country }
                };
                if (!string.IsNullOrEmpty(this.language))
                {
                    jsObject["lang"] = this.language;
                }
                if (!string.IsNullOrEmpty(this.firstName))
                {
                    jsObject["firstname"] = this.firstName;
                }
                if (!string.IsNullOrEmpty(this.lastName))
                {
                    jsObject["lastname"] = this.lastName;
                }
				this.SerializeJSObject(jsObject, writer);
			}
		}

		/// <summary>
		/// The reply carries no data for this call; the caller reads the outcome from Result,
		/// Reason and Details in the callback.
		/// </summary>
		public override void End(Stream stream, long length) {
			using(var reader = new StreamReader(stream)) {
				IDictionary<string, Object> jsObject = new Dictionary<string, Object>();
				this.DeserializeJSObject(jsObject, reader);
				this.ParseJSObjectToProperties(jsObject);
			}
			base.End(stream, length);
		}
	}

	/// <summary>
	/// Asks for a password renewal for one email. Unlike the other account calls, it keeps the
	/// default CanBeQueued of true.
	/// </summary>
	public class ResetPasswordCall : CloudCall {
		private const string ResetPasswordUri = "/api/v1/auth/ncs/passwordrenew";

		private string email;

        public ResetPasswordCall(string email)
        {
			this.email = email;
        }

		public override Uri GetUri() {
			return new Uri(EllemexBackupServerUrl + ResetPasswordUri);
		}

		public override void Start(Stream stream) {
			using(var writer = new StreamWriter(stream)) {
				var jsObject = new Dictionary<string, Object>() {
					{ "email", this.email }
                };
				this.SerializeJSObject(jsObject, writer);
			}
		}

		public override void End(Stream stream, long length) {
			using(var reader = new StreamReader(stream)) {
				IDictionary<string, Object> jsObject = new Dictionary<string, Object>();
				this.DeserializeJSObject(jsObject, reader);
				this.ParseJSObjectToProperties(jsObject);
			}
			base.End(stream, length);
		}
	}

	public class GetCountriesCall : CloudCall {
		private const string GetCountriesUri = "https://auth.cloudstorage.example/item/country";

		/// <summary>
		/// Filled by End and never cleared, so each End appends to what earlier calls added.
		/// </summary>
		private IList<KeyValuePair<string, string>> countries = new List<KeyValuePair<string, string>>();
		public IList<KeyValuePair<string, string>> Countries {
			get { return this.countries; }
		}

		public override bool CanBeQueued {
			get { return false; }
		}

		public override Uri GetUri() {
			return new Uri(GetCountriesUri);
		}

		/// <summary>
		/// A GET with no body: Start keeps the empty base version, and IsGetMethod reports true
		/// next to the lowercase method name.
		/// </summary>
		public override string GetMethod() {
			return CloudCall.MethodGet;
		}

		public override bool IsGetMethod {
			get { return true; }
		}

		public override bool IgnoreCertificationError {
			get { return false; }
		}

		public override void End(Stream stream, long length) {
			var doc = new XmlDocument();
			// With no resolver, Load does not fetch external DTDs or entities that the document
			// refers to.
			doc.XmlResolver = null;
			doc.Load(stream);
			// Only the first element named data is read. Each of its children must have value and
			// label elements, stored as (value, label) pairs in document order; a missing one
			// gives a null node, and reading its InnerText throws.
			var nodes = doc.GetElementsByTagName("data");
			if(nodes != null && nodes.Count > 0) {
				foreach(XmlNode node in nodes[0]) {
					this.countries.Add(new KeyValuePair<string, string>(
						(string)node["value"].InnerText, (string)node["label"].InnerText));
				}
			}
			base.End(stream, length);
		}
	}

	public class GetLanguagesCall : CloudCall {
		private const string GetLanguagesUri = "https://auth.cloudstorage.example/item/lang";

		private IList<KeyValuePair<string, string>> languages = new List<KeyValuePair<string, string>>();
		public IList<KeyValuePair<string, string>> Languages {
			get { return this.languages; }
		}

		public override bool CanBeQueued {
			get { return false; }
		}

		public override Uri GetUri() {
			return new Uri(GetLanguagesUri);
		}

		public override string GetMethod() {
			return CloudCall.MethodGet;
		}

		public override bool IsGetMethod {
			get { return true; }
		}

		public override bool IgnoreCertificationError {
			get { return false; }
		}

		/// <summary>
		/// Parses the same way as GetCountriesCall: the children of the first data element give
		/// (value, label) pairs, which are appended to Languages without clearing it.
		/// </summary>
		public override void End(Stream stream, long length) {
			var doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.Load(stream);
			var nodes = doc.GetElementsByTagName("data");
			if(nodes != null && nodes.Count > 0) {
				foreach(XmlNode node in nodes[0]) {
					this.languages.Add(new KeyValuePair<string, string>(
						(string)node["value"].InnerText, (string)node["label"].InnerText));
				}
			}
			base.End(stream, length);
		}
	}
}
