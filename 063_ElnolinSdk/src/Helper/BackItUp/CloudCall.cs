/*
 * Base for every request to the backup service. A subclass names its address, method and content
 * type; Start writes the request body, and End reads the response and then calls base.End, which
 * hands the call to Callback. ReportFailure is the other way out, used when no answer is parsed.
 * The class has its own small JSON writer and reader for nested Dictionary<string, Object> and
 * list values. ParseJSObjectToProperties maps the reply's common code, message and details entries
 * onto Result, Reason and Details.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace Elnolin.Sdk.Helper.BackItUp {
	public abstract class CloudCall {
		// The service's address: BACKITUP_CLOUD_ADDRESS (environment) or the appSetting "BackItUpCloudAddress", by default
		// the cloud stand-in on this machine.
		protected static string EllemexBackupServerUrl => Environment.GetEnvironmentVariable("BACKITUP_CLOUD_ADDRESS") ?? System.Configuration.ConfigurationManager.AppSettings["BackItUpCloudAddress"] ?? "http://127.0.0.1:18092";

		protected const string MethodGet = "get";

		protected const string MethodPut = "put";

		protected const string MethodPost = "post";

		protected const string MethodHead = "Head";

		public const string ContentTypeJson = "application/json; charset=UTF-8";

		public const string ContentTypeForm = "application/x-www-form-urlencoded";

		public DateTime Timestamp { get; set; }

		[SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
		[SuppressMessage("Microsoft.Naming", "CA1721:PropertyNamesShouldNotMatchGetMethods")]
		public CookieCollection Cookies { get; set; }

		[SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
		[SuppressMessage("Microsoft.Naming", "CA1721:PropertyNamesShouldNotMatchGetMethods")]
		public NameValueCollection Headers { get; set; }

		public string StorageServer { get; set; }

		public Action<CloudCall> Callback { get; set; }

		// Ok until an answer or a failure says otherwise: CloudRequest waits for the answer only to a body written
		// without error, and ReportFailure turns a call still Ok into NoConnection.
		public CallResult Result { get; set; } = CallResult.Ok;

		public string Reason { get; private set; }

		public IList<KeyValuePair<string, string>> Details {
			get; private set;
		}

		public Object Data { get; set; }

		public WebRequest Request { get; set; }

		public virtual bool CanBeQueued {
			get { return true; }
		}

		private bool isCanceled;

		/// <summary>
		/// Any change of the flag, including a change back to false, aborts the current Request
		/// when one is set. Setting the same value again does nothing.
		/// </summary>
		public bool IsCanceled {
			get { return this.isCanceled; }
			set {
				if (this.isCanceled != value) {
					this.isCanceled = value;
					if (this.Request != null) {
						this.Request.Abort();
					}
				}
			}
		}

		public virtual bool IgnoreCertificationError {
			get { return false; }
		}

		public virtual bool IsGetMethod {
			get { return false; }
		}

		public virtual bool IsPutMethod() {
			return false;
		}

		public virtual bool Retry() {
			return false;
		}

		[SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
		public virtual Uri GetUri() {
			return new Uri(CloudCall.EllemexBackupServerUrl);
		}

		[SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
		public virtual string GetMethod() {
			return CloudCall.MethodPost;
		}

		[SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
		public virtual CookieCollection GetCookies() {
			return this.Cookies;
		}

		[SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
		public virtual NameValueCollection GetHeaders() {
			return this.Headers;
		}

		[SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
		public virtual string GetContentType() {
			return CloudCall.ContentTypeJson;
		}

		public virtual void Start(Stream stream) {
		}

		/// <summary>
		/// Subclasses parse the response first and call this last, so the callback already sees
		/// Result, Reason and their own properties.
		/// </summary>
		public virtual void End(Stream stream, long length) {
			if (this.Callback != null) {
				this.Callback(this);
			}
		}

		public virtual bool UsePermanentToken() {
			return false;
		}

		/// <summary>
		/// Without a Callback nothing happens, not even the change to Result. A Result that is
		/// still Ok or zero becomes NoConnection; an error code already set by an answer is kept.
		/// </summary>
		public void ReportFailure() {
			if (this.Callback != null) {
				if (this.Result == CallResult.Ok || this.Result == 0) {
					this.Result = CallResult.NoConnection;
				}
				this.Callback(this);
			}
		}

		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
		protected void SerializeJSObject(IDictionary<string, Object> jsObject, TextWriter writer) {
			bool first = true;

			writer.Write("{");
			foreach(KeyValuePair<string, Object> entry in jsObject) {
				if (!first) {
					writer.Write(",");
                }
				first = false;

				writer.WriteLine();
				writer.Write(string.Format(CultureInfo.InvariantCulture, "\"{0}\": ", entry.Key));

				var list = entry.Value as System.Collections.IList;
				if (list != null) {
					bool firstInList = true;
					writer.Write("[");
					foreach(Object item in list) {
						if (firstInList) {
							firstInList = false;
						} else {
							writer.Write(",");
						}
						SerializeData(item, writer);
					}
					writer.Write("]");
                } else {
					SerializeData(entry.Value, writer);
                }
            }
			writer.Write("}");
		}

		private void SerializeData(Object data, TextWriter writer) {
			IDictionary<string, Object> dict = data as Dictionary<string, Object>;
			if (dict != null) {
				SerializeJSObject(dict, writer);
				return;
			}

			string value = data as string;
			if (value != null) {
				writer.WriteLine(string.Format(CultureInfo.InvariantCulture, "\"{0}\"", EscapeJsonString(value)));
				return;
			}

			bool? b = data as bool?;
			if (b != null) {
				writer.WriteLine(((bool)b) ? "true" : "false");
				return;
			}

			if(data != null) {
				writer.WriteLine(data.ToString());
				return;
			}
		}

		internal static string EscapeJsonString(string value) {
			var builder = new StringBuilder(value.Length);
			foreach (char c in value) {
				switch (c) {
					case '"':
						builder.Append("\\\"");
						break;
					case '\\':
						builder.Append("\\\\");
						break;
					default:
						if (c < ' ') {
							builder.AppendFormat(CultureInfo.InvariantCulture, "\\u{0:x4}", (int)c);
						} else {
							builder.Append(c);
						}
						break;
				}
			}
			return builder.ToString();
		}

		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
		protected void DeserializeJSObject(IDictionary<string, Object> jsObject, TextReader reader) {
			bool lastIsValue = false;
			bool isString = false;
			bool isEscape = false;
			string name = string.Empty;
			string value = string.Empty;
			IDictionary<string, Object> dict = null;
			Stack<IList<Object>> lists = new Stack<IList<Object>>();
			IList<Object> theList = null;
			int ch = -1;
			while((ch = reader.Read()) >= 0) {
				var c = (char)ch;
				if (char.IsControl(c)) {
					continue;
				}
				if (isString) {
					// Inside a string a backslash is dropped and only marks the next character as
					// escaped, so an escaped quote does not end the string.
					if (c == '\\') {
						isEscape = true;
						continue;
					}
				}

				if (c == '"') {
					if (!isEscape) {
						isString = !isString;
					}
				}

				switch (c) {
					case '[':
						if (!isString) {
							if (!lastIsValue) {
								continue;
							}
							lists.Push(new List<Object>());
							continue;
						}
						break;
					case '{':
						if (!isString) {
							if (!lastIsValue) {
								continue;
							}
							dict = new Dictionary<string, Object>();
							DeserializeJSObject(dict, reader);
							continue;
						}
						break;
					case ',':
					case ']':
					case '}':
						if (!isString) {
							// The pending value is chosen in this order: a list just closed by
							// ']', then an object just read by the recursive call, then the
							// collected text converted by DeserilizeData.
							if (lastIsValue) {
								Object data = null;
								if (theList != null) {
									data = theList;
									theList = null;
								} else if (dict != null) {
									data = dict;
									dict = null;
								} else if (!string.IsNullOrEmpty(value)) {
									data = DeserilizeData(value);
									value = string.Empty;
								}

								if(lists.Count > 0) {
									lists.Peek().Add(data);
								} else if (!string.IsNullOrEmpty(name)) {
									name = name.Replace("\"", "");
									jsObject[name.Trim()] = data;
									name = string.Empty;
									lastIsValue = false;
                                }

								// The popped list waits in theList until the next ',' or '}'
								// stores it as a value.
								if (c == ']') {
									theList = lists.Pop();
                                }
							}
							if (c == '}') {
								return;
							}
							continue;
						}
						break;
					case ':':
						if (!isString) {
							lastIsValue = true;
							continue;
						}
						break;
				}

				if(lastIsValue) {
					value += c.ToString();
				} else {
					name += c.ToString();
				}

				isEscape = false;
			}
		}

		/// <summary>
		/// Converts one scalar. Text that held a quote loses all its quotes; if it is longer than
		/// 10 characters and DateTime.TryParse accepts it, it becomes a DateTime, otherwise a
		/// trimmed string. Unquoted text is tried as a long, then as a bool, else it gives null: 42
		/// gives 42L, true gives a bool, and null gives null.
		/// </summary>
		private Object DeserilizeData(string value) {
			if(value.Contains('\"')) {
				value = value.Replace("\"", "");
				if(value.Length > 10) {
					var timestamp = DateTime.MinValue;
					if(DateTime.TryParse(value, out timestamp)) {
						return timestamp;
					}
				}
				return value.Trim();
            }

			long n = 0L;
			if(long.TryParse(value, out n)) {
				return n;
            }

			bool b = false;
			if(bool.TryParse(value, out b)) {
				return b;
            }

			return null;
        }

		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
		protected bool ParseJSObjectToProperties(IDictionary<string, Object> jsObject) {
			int result = (int)((Int64)jsObject["code"]);
			if(Enum.IsDefined(typeof(CallResult), result)) {
				this.Result = (CallResult)result;
			} else {
				this.Result = CallResult.Unknown;
            }

			this.Reason = (string)jsObject["message"];

			if (this.Result != CallResult.Ok && jsObject.ContainsKey("details")) {
				var details = jsObject["details"] as IDictionary<string, Object>;
				if(details != null && details.ContainsKey("exception_details")) {
					var list = details["exception_details"] as IList<Object>;
					if(list != null) {
						this.Details = new List<KeyValuePair<string, string>>();
						foreach (var item in list) {
							var dict = item as IDictionary<string, Object>;
							if (dict != null) {
								this.Details.Add(new KeyValuePair<string, string>((string)dict["code"], (string)dict["message"]));
							}
						}
					}
				}
				return false;
			}
			return true;
		}
	}
}
