/*
 * Builds sign-in addresses for the online storage targets, most of them with a redirect address
 * taken from the configured available port. It reads results back from the redirected URI: a code
 * from its query, or OneDrive error fields mapped to ErrorCode. It also produces the page shown
 * while sign-in is processing, read from Processing.html in the resource folder or replaced by a
 * one-line marker. It also gives the target names used in GA event names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

using BackItUp.NLogger;
using BIUCore;
using BIUCore.Models;
using Utilities.Common;

namespace BackItUp.Infrastructure.CommonUtility
{
	public class OnlineStorageUtility
	{
		//HTML pages for auth process
		public const string HTML_PROCESS_GOOGLEVERIFY = "BIU GoogleDrive Processing";
		public const string HTML_PROCESS_AMAZONVERIFY = "BIU AmazonCloud Processing";
		public const string HTML_PROCESS_ONDRIVEVERIFY = "BIU OneDrive Processing";

		/// <summary>
		/// Only None and EllemexCloud, GoogleDrive and Amazon are mapped. OneDrive and every other
		/// target return null, so callers must check the result; OneDrive has its own method.
		/// </summary>
		public static Uri GetOnlineStorageLoginUri(OnlineTarget storageType)
		{
			Uri uri = null;

			switch(storageType)
			{
				case OnlineTarget.None:
				case OnlineTarget.EllemexCloud:
				{
					uri = GetEllemexStorageLoginUri();
					break;
				}
				case OnlineTarget.GoogleDrive:
				{
					uri = GetGoogleDriveLoginUri();
					break;
				}
				case OnlineTarget.Amazon:
				{
					uri = GetAmazonLoginUri();
					break;
				}
			}

			return uri;
		}

		/// <summary>
		/// The machine name and the redirect address (the loopback listener that the sign-in views
		/// wait on) are escaped. The sign-in page is the cloud service's, at its configured address.
		/// </summary>
		public static Uri GetEllemexStorageLoginUri()
		{
			string requestUri = BIUCore.Cloud.MyCloud.Address + "/connect";
			string parameterClientID = "?client_id=";
			string valueClientID = "YOUR_CLIENT_ID";
			string parameterClientName = "&client_name=";
			string valueClientName = Uri.EscapeDataString(System.Environment.MachineName);
			string parameterRedirectUri = "&redirect_uri=";
			string valueRedirectUri = Uri.EscapeDataString(OAuthConst.GetEllemexRedirectUri(Utilities.AppSettings.Instance.AvailablePort));
			string parameterResponseType = "&response_type=";
			string valueResponseType = "token";
			string parameterDisplay = "&display=";
			string valueDisplay = "popup";
			string parameterAID = "&aid=";
			string valueAID = "cb-123456 ";
			string parameterVar = "&var=";
			string valueVar = Utility.GetVariant().ToString();

			// Parameters are appended in this fixed order, and only the two noted values are
			// escaped. For example, a machine named "MY PC" gives client_name=MY%20PC, and var is
			// the variant number from Utility.GetVariant.
			StringBuilder requestUriString = new StringBuilder();
			requestUriString.Append(requestUri).Append(parameterClientID).
			Append(valueClientID).Append(parameterClientName).Append(valueClientName).
			Append(parameterRedirectUri).Append(valueRedirectUri).Append(parameterResponseType).
			Append(valueResponseType).Append(parameterDisplay).Append(valueDisplay).Append(parameterAID).
			Append(valueAID).Append(parameterVar).Append(valueVar);
			return new Uri(requestUriString.ToString());
		}

		public static Uri GetGoogleDriveLoginUri()
		{
			return new Uri(OAuthUriCreator.CreateGoogleOAuthUri("https://accounts.google.com/o/oauth2/v2/auth",
			                                                    OAuthConst.GetGoogleRedirectUri(Utilities.AppSettings.Instance.AvailablePort),
			                                                    "YOUR_GOOGLE_CLIENT_ID"));
		}

		public static Uri GetAmazonLoginUri()
		{
			return new Uri(OAuthUriCreator.CreateAmazonOAuthUri(OAuthConst.GetAmazonRedirectUri(Utilities.AppSettings.Instance.AvailablePort),
			                                                    "YOUR_AMAZON_CLIENT_ID"));
		}

		public static Uri GetOneDriveLoginUri()
		{
			return new Uri(OAuthUriCreator.CreateOneDriveOAuthUri());
		}

		public static Uri GetOneDriveLogoutUri()
		{
			// The logout address takes a redirect built from the available port, while the
			// OneDrive login call above takes no arguments.
			return new Uri(OAuthUriCreator.CreateOneDriveOAuthLogoutUri(OAuthConst.GetOneDriveRedirectUri(Utilities.AppSettings.Instance.AvailablePort)));
		}

		/// <summary>
		/// Only None and Ellemex (the maker's cloud) yield an address; every other target returns an
		/// empty string.
		/// </summary>
		public static string GetEmailByStorageType(OnlineTarget storageType)
		{
			string email = string.Empty;

			switch (storageType)
			{
				case OnlineTarget.None:
				case OnlineTarget.Ellemex:
				{
					email = GetEllemexLoginEmail();
					break;
				}
				case OnlineTarget.GoogleDrive:
				{
					break;
				}
				case OnlineTarget.Amazon:
				{
					break;
				}
			}

			return email;
		}

		public static string GetEllemexLoginEmail()
		{
			if (null == DataManager.MyCloudInstance.User)
			{
				return string.Empty;
			}

			return DataManager.MyCloudInstance.User.Email;
		}

		/// <summary>
		/// The query must not be null. Worked example: "?state=x&amp;code=ab%2Fc&amp;n=1" is cut
		/// from "code=" on, "code=" is removed, the text is cut at the next "&amp;" to give
		/// "ab%2Fc", and unescaping yields "ab/c". A query without "code=" returns an empty string.
		/// </summary>
		public static string GetCodeFromQuery(string query)
		{
			string code = string.Empty;

			if (query.Contains("code="))
			{
				int keyIndex = query.IndexOf("code=");
				code = query.Substring(keyIndex, query.Length - keyIndex);
				code = code.Replace("code=", "");

				int nextComma = code.IndexOf("&");
				if (nextComma >= 0)
				{
					code = code.Substring(0, nextComma);
				}
			}

			return Uri.UnescapeDataString(code);
		}

		/// <summary>
		/// NoError is a second name for 0, and ErrorUnknown takes the next value, 2.
		/// </summary>
		public enum ErrorCode
		{
			//the process is OK
			ErrorOK = 0,
			NoError = ErrorOK,

			// the user cancels login
			ErrorCancel = 1,

			// unknown error
			ErrorUnknown,
		}

		#region for OneDrive

		private const string ERROR_ONEDRIVE = "error=";
		private const string ERROR_SUBCODE_ONEDRIVE = "error_subcode=";

		public class OAuthResult
		{
			/// <summary>
			/// A new result reports success with empty raw codes until GetOAuthResult finds an
			/// error.
			/// </summary>
			public ErrorCode ErrorCode { get; set; } = ErrorCode.ErrorOK;
			public string OriginalErrorCode = string.Empty;
			public string OriginalErrorSubCode = string.Empty;
		}

		public static OAuthResult GetOAuthResult(Uri responsedUri, OnlineTarget target)
		{
			OAuthResult result = new OAuthResult();

			// A null URI, or a query that is empty or does not start with "?", returns
			// ErrorUnknown without being parsed.
			if(null == responsedUri ||
			   string.IsNullOrEmpty(responsedUri.Query) ||
			   !responsedUri.Query.Contains("?") ||
			   !responsedUri.Query.StartsWith("?"))
			{
				result.ErrorCode = ErrorCode.ErrorUnknown;
				return result;
			}

			// The check above guarantees a leading "?", which is dropped before the parameters are
			// split on "&".
			string[] querySplit = responsedUri?.Query.Remove(0, 1).Split('&');

			// Only OneDrive responses are scanned for error fields; for every other target this
			// method returns ErrorOK once the query passes the check.
			if (OnlineTarget.OneDrive == target)
			{
				for(int i = 0; i < querySplit.Length; i++)
				{
					if (querySplit[i].StartsWith(ERROR_ONEDRIVE))
					{
						result.OriginalErrorCode = querySplit[i].Replace(ERROR_ONEDRIVE, "").Trim();
					}

					if (querySplit[i].StartsWith(ERROR_SUBCODE_ONEDRIVE))
					{
						result.OriginalErrorSubCode = querySplit[i].Replace(ERROR_SUBCODE_ONEDRIVE, "").Trim();
					}
				}
			}

			// Example: "?error=access_denied&error_subcode=cancel" gives ErrorCancel, because the
			// subcode match ignores case. An error field with any other subcode, or with none,
			// gives ErrorUnknown.
			if (!string.IsNullOrEmpty(result.OriginalErrorCode) || !string.IsNullOrEmpty(result.OriginalErrorSubCode))
			{
				result.ErrorCode = ErrorCode.ErrorUnknown;

				if (string.Compare(result.OriginalErrorSubCode, "cancel", true) == 0)
				{
					result.ErrorCode = ErrorCode.ErrorCancel;
				}
			}

			return result;
		}

		#endregion


		public static string GetProcessingHTML(OnlineTarget onlineTarget)
		{
			//Form html for the authentication process
			StringBuilder builder = new StringBuilder();
			string title = string.Empty;
			string htmlNode = string.Empty;
			switch (onlineTarget)
			{
				case OnlineTarget.GoogleDrive:
				{
					title = "GoogleDrive";
					htmlNode = HTML_PROCESS_GOOGLEVERIFY;
					break;
				}
				case OnlineTarget.Amazon:
				{
					title = "AmazonCloud";
					htmlNode = HTML_PROCESS_AMAZONVERIFY;
					break;
				}
				case OnlineTarget.OneDrive:
				{
					title = "OneDrive";
					htmlNode = HTML_PROCESS_ONDRIVEVERIFY;
					break;
				}
			}

			string resourceUIFolder = FolderDefine.ResourceFolder;

			try
			{
				// The file is read line by line in the system's default encoding.
				StreamReader reader = new StreamReader(resourceUIFolder + "\\Processing.html", Encoding.Default);
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					builder.AppendLine(line.ToString());
				}
			}
			catch (IOException)
			{
				builder.Clear();
				builder.AppendLine(htmlNode);
			}
			finally
			{
				// This runs for both the file and the marker text. Targets outside the switch
				// above get an empty title and an empty marker, so only a line break remains.
				htmlNode = builder.ToString();
				if (!string.IsNullOrEmpty(htmlNode))
				{
					// replace title and image path
					string gifPath = Alphaleonis.Win32.Filesystem.Path.Combine(resourceUIFolder, "loading.gif");

					htmlNode = htmlNode.Replace("[GIF_PATH]", gifPath);
					htmlNode = htmlNode.Replace("[TITLE]", title);
				}
			}

			return htmlNode;
		}

		/// <summary>
		/// Example: WebDav_Other becomes "Other WebDAV" and then "Other%20WebDAV". Any other value
		/// whose name has a WebDav_ prefix loses that prefix, and None, Amazon, GoogleDrive and
		/// OneDrive keep their enum names.
		/// </summary>
		public static string OnlineTargetToGAEventName(OnlineTarget onlineTarget)
		{
			string targetStr = string.Empty;
			switch (onlineTarget)
			{
				case OnlineTarget.None:
					{
						targetStr = onlineTarget.ToString();
						break;
					}
				case OnlineTarget.Amazon:
				case OnlineTarget.GoogleDrive:
				case OnlineTarget.OneDrive:
				{
					targetStr = onlineTarget.ToString();
					break;
				}
				case OnlineTarget.WebDav_Other:
				{
					targetStr = "Other WebDAV";
					break;
				}
				default:
				{
					targetStr = onlineTarget.ToString().Replace("WebDav_", "");
					break;
				}
			}

			// Spaces are escaped by hand; no other character is encoded.
			targetStr = targetStr.Replace(" ", "%20");

			return targetStr;
		}
	}
}
