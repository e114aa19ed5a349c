/*
 * Reads the user's first name, last name and email with a GET to the backup server. End sets each
 * property only when its key is present, so an absent key leaves the earlier value. A non-string
 * value becomes null through the as cast.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Elnolin.Sdk.Helper.BackItUp
{
	public class GetUserInfoCall : CloudCall
	{
		private const string RevokeUri = "/api/v1/user";

		public string FirstName { get; private set; }

		public string LastName { get; private set; }

		public string Email { get; private set; }

		public override Uri GetUri()
		{
			return new Uri(EllemexBackupServerUrl + RevokeUri);
		}

		public override bool IsGetMethod
		{
			get { return true; }
		}

		public override string GetMethod()
		{
			return MethodGet;
		}

		public override void End(Stream stream, long length)
		{
			using (StreamReader reader = new StreamReader(stream))
			{
				IDictionary<string, object> jsObject = new Dictionary<string, object>();

				DeserializeJSObject(jsObject, reader);

				// The data block is read only when ParseJSObjectToProperties succeeds and data is
				// a dictionary.
				if (ParseJSObjectToProperties(jsObject) && jsObject.ContainsKey("data"))
				{
					IDictionary<string, object> data = jsObject["data"] as IDictionary<string, object>;

					if (data != null)
					{
						if (data.ContainsKey("firstname"))
						{
							FirstName = data["firstname"] as string;
						}

						if (data.ContainsKey("lastname"))
						{
							LastName = data["lastname"] as string;
						}

						if (data.ContainsKey("email"))
						{
							Email = data["email"] as string;
						}
					}
				}
			}

			base.End(stream, length);
		}
	}
}
