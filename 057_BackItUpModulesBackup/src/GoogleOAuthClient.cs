/*
 * Runs a browser-based OAuth 2.0 authorization-code sign-in for Google Drive. StartAsync starts an
 * HttpListener on a redirect URI built from the configured port and opens the authorization
 * request in the system browser. It then waits for one redirect, checks its error, code and state
 * parameters, and writes an HTML page back to the browser. On success the code goes to the cloud
 * object's SetToken, and StartAsync waits on a ManualResetEvent until the cloud's Notify event
 * reports the GetToken outcome, which ICloud_Notify stores in IsSucceeded. Stop and Close release
 * that wait and stop the listener, and Close also detaches the Notify handler.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BackItUp.Modules.Backup.Model;
using BackItUp.NLogger;
using System.IO;
using Utilities;
using Utilities.Common;
using Utilities.Extensions;
using BIUCore.Cloud;

namespace BackItUp.Modules.Backup
{
	public class GoogleOAuthClient
	{
		#region Constants

		/// <summary>
		/// Page template shared by every reply to the browser: {0} takes the body, and the meta
		/// refresh sends the browser on after 10 seconds.
		/// </summary>
		private const string FORMAT_RESPONSE = "<html><head><meta charset='utf-8' /><meta http-equiv='refresh' content='10;url=https://www.vendor.example'></head><body>{0}</body></html>";

		/// <summary>
		/// Failure body: a bold localized sign-in-failed heading followed by the reason text placed
		/// in {0}.
		/// </summary>
		private readonly string FORMAT_RESPONSE_CONTENT_FAILED = "<b>" + ResourceProvider.LoadString("IDS_REASON_OPERATION_SIGNIN_FAILED") + "</b><br>{0}";

		/// <summary>
		/// Built in the constructor by nesting the failure body, with the retry-connection text,
		/// inside FORMAT_RESPONSE.
		/// </summary>
		private readonly string MSG_RESPONSE_CONTENT_FAILED_COMMON;

		/// <summary>
		/// Built the same way, with the open-latest-sign-in-page text whose [PROVIDER] placeholder
		/// becomes "google drive"; sent only on a state mismatch.
		/// </summary>
		private readonly string MSG_RESPONSE_CONTENT_FAILED_INVALID_STATE;
		#endregion


		/// <summary>
		/// Starts signaled, so a wait made with no sign-in in progress does not block; StartAsync
		/// resets it just before SetToken, and ICloud_Notify or Stop sets it again.
		/// </summary>
		private ManualResetEvent manualEvent = new ManualResetEvent(true);

		private IMyCloud iCloud = null;

		private HttpListener httpListener;

		/// <summary>
		/// Written by ICloud_Notify and read by StartAsync only after its wait returns; it keeps
		/// its prior value (false at first) when the wait is ended by Stop.
		/// </summary>
		private bool IsSucceeded { set; get; }

		#region Init

		/// <summary>
		/// Throws unless the storage is non-null, targets Google Drive and has a cloud object; the
		/// Notify subscription made here lasts until Close or the first GetToken notification.
		/// </summary>
		public GoogleOAuthClient(OnlineStorage onlineStorage)
		{
			if(onlineStorage.IsNull())
			{
				throw new ArgumentNullException("OnlineStorage must not be NULL");
			}

			if(onlineStorage.Type != BIUCore.Models.OnlineTarget.GoogleDrive)
			{
				throw new ArgumentException("GoogleOAuthClient only support google oauth2");
			}

			if(onlineStorage.Cloud.IsNull())
			{
				throw new ArgumentNullException("Cloud must not be NULL");
			}

			iCloud = onlineStorage.Cloud;

			iCloud.Notify += ICloud_Notify;

			MSG_RESPONSE_CONTENT_FAILED_COMMON = string.Format(FORMAT_RESPONSE, string
				.Format(FORMAT_RESPONSE_CONTENT_FAILED, ResourceProvider.LoadString("IDS_CHECK_INTERNET_RETRY")));

			MSG_RESPONSE_CONTENT_FAILED_INVALID_STATE = string.Format(FORMAT_RESPONSE, string
				.Format(FORMAT_RESPONSE_CONTENT_FAILED, ResourceProvider.LoadString("IDS_OPEN_LATEST_SIGNIN_PAGE").Replace("[PROVIDER]", "google drive")));
		}

		#endregion


		#region Event handler

		private void ICloud_Notify(object sender, CloudNotifyEventArgs e)
		{
			// Only GetToken results end the wait; notifications for other operations are ignored
			// and keep the handler attached.
			if(e.OptType == CloudOperationType.GetToken)
			{
				// unsubscribe - in the future
				if(iCloud != null)
				{
					// Detaching after the first GetToken result means later token operations on
					// the same cloud object do not touch this instance.
					iCloud.Notify -= ICloud_Notify;
				}
				// signaling for another thread - continue use result
				this.IsSucceeded = e.EvtArgs.IsSucceeded;
				manualEvent.Set();
			}
		}

		#endregion Event handler

		#region Method

		/// <summary>
		/// Setting the event also releases a StartAsync that is waiting for the token result, so
		/// the wait can be abandoned.
		/// </summary>
		public void Stop()
		{
			if(httpListener != null && httpListener.IsListening)
			{
				httpListener?.Stop();
			}
			manualEvent.Set();
		}

		/// <summary>
		/// Unsubscribes before stopping so no late notification arrives during shutdown; the
		/// listener is then closed after Stop.
		/// </summary>
		public void Close()
		{

			if(iCloud != null)
			{
				iCloud.Notify -= ICloud_Notify;
			}

			Stop();
			httpListener?.Close();
		}
		#endregion Method

		#region Test async

		public async Task<bool> StartAsync()
		{
			string state = Utility.RandomDataBase64url(32);
			string redirectURI = OAuthConst.GetGoogleRedirectUri(AppSettings.Instance.AvailablePort);

			NLogger.LogHelper.OnlineLogger.Debug("redirect URI: " + redirectURI);
			// Creates an HttpListener to listen for requests on that redirect URI.
			httpListener = new HttpListener();
			httpListener.Prefixes.Add(redirectURI);
			NLogger.LogHelper.OnlineLogger.Debug("Listening..");

			// Started before the browser is launched, so the redirect cannot arrive before the
			// listener is ready.
			httpListener.Start();
			// Creates the OAuth 2.0 authorization request.
			string authorizationRequest = OAuthUriCreator.CreateGoogleOAuthUri("https://accounts.google.com/o/oauth2/v2/auth", redirectURI,
				"YOUR_GOOGLE_CLIENT_ID", state);

			// Opens request in the browser.
			Process.Start(authorizationRequest);

			// Waits for the OAuth authorization response.
			HttpListenerContext context = await httpListener.GetContextAsync();
			HttpListenerResponse response = context.Response;

			// Success page, sent only after every check below passes.
			string responseString = string.Format(FORMAT_RESPONSE, ResourceProvider.LoadString("IDS_BACKTO_BIU"));

			// Checks run in order (provider error, then missing code or state, then state
			// mismatch); each failure replies with a failure page and returns false without
			// calling SetToken.
			if(context.Request.QueryString.Get("error") != null)
			{
				NLogger.LogHelper.OnlineLogger.Debug(String.Format("OAuth authorization error: {0}.", context.Request.QueryString.Get("error")));
				SendResponse(response, MSG_RESPONSE_CONTENT_FAILED_COMMON);
				return false;
			}

			if(context.Request.QueryString.Get("code") == null
				|| context.Request.QueryString.Get("state") == null)
			{
				NLogger.LogHelper.OnlineLogger.Debug(String.Format("Malformed authorization response. " + context.Request.QueryString?.ToString()));
				SendResponse(response, MSG_RESPONSE_CONTENT_FAILED_COMMON);
				return false;
			}

			// extracts the code
			var code = context.Request.QueryString.Get("code");
			var incoming_state = context.Request.QueryString.Get("state");

			// Compares the receieved state to the expected value, to ensure that
			// this app made the request which resulted in authorization.
			if(incoming_state != state)
			{
				NLogger.LogHelper.OnlineLogger.Debug(String.Format("Received request with invalid state ({0})", incoming_state));
				SendResponse(response, MSG_RESPONSE_CONTENT_FAILED_INVALID_STATE);
				return false;
			}

			NLogger.LogHelper.OnlineLogger.Debug("Authorization code received.");
			// SendResponse returns before the write finishes; the listener is stopped in the
			// write's continuation.
			SendResponse(response, responseString);
			// continue logic
			manualEvent.Reset();
			// The Reset above must come before this call: if SetToken raised Notify on this
			// thread, a Reset placed after it would clear the Set and the wait below would never
			// end.
			iCloud.SetToken(string.Empty, code.Trim());

			// WaitOne runs on a pool thread so the caller's thread stays free; there is no
			// timeout, so only ICloud_Notify, Stop or Close ends it.
			await Task.Run(() => manualEvent.WaitOne());

			return IsSucceeded;
		}

		/// <summary>
		/// Encodes the page as UTF-8, sets Content-Length to the byte count, writes it
		/// asynchronously, then closes the stream and stops the listener.
		/// </summary>
		private void SendResponse(HttpListenerResponse response, string responseString)
		{
			// HTTP response.
			byte[] buffer = System.Text.Encoding.UTF8.GetBytes(responseString);
			response.ContentLength64 = buffer.Length;
			Stream responseOutput = response.OutputStream;
			responseOutput.WriteAsync(buffer, 0, buffer.Length).ContinueWith((task) =>
			{
				responseOutput.Close();
				httpListener.Stop();
				NLogger.LogHelper.OnlineLogger.Debug("HTTP server stopped.");
			});
		}

		#endregion Test async
	}
}
