/*
 * Exposes the DiverseService endpoints as static calls that share one pattern. Each builds query
 * parameters, opens a request on the given ServiceClient at a relative path, sends with a fixed
 * verb and the caller's listener, then checks success. Calls that return data deserialize XML,
 * read a string or hand back the content stream; calls that return nothing close the response
 * after the check. Only setWallpaper attaches a body and only service_wadl adds a header.
 */
using DesktopClientLib.ServiceHttpClient;
using System;
using System.IO;

namespace DesktopClientLib.Services {
	/// <summary>
	/// Holds no fields; each method depends only on its arguments.
	/// </summary>
	public class DiverseService : AbstractService {
		/// <summary>
		/// Posts with no parameters and no body; success is judged only by the status check, and
		/// the response is then closed since nothing is read from it.
		/// </summary>
		public static void alive(ServiceClient client, OnReadyStateChangeListener listener) {
			ServiceQueryParams serviceQueryParams = new ServiceQueryParams();
			string uri = "DiverseService/alive";
			ServiceResponse serviceResponse = client.OpenRequest(new Uri(uri, UriKind.Relative), serviceQueryParams).Send("POST", listener);
			serviceResponse.EnsureResponseIsSuccessful();
			serviceResponse.Close();
		}

		/// <summary>
		/// Sends number as a query parameter without any formatting or validation here; dial builds
		/// the same request against a different path.
		/// </summary>
		public static void call(ServiceClient client, string number, OnReadyStateChangeListener listener) {
			ServiceQueryParams serviceQueryParams = new ServiceQueryParams();
			serviceQueryParams.Add("number", number);
			string uri = "DiverseService/call";
			ServiceResponse serviceResponse = client.OpenRequest(new Uri(uri, UriKind.Relative), serviceQueryParams).Send("POST", listener);
			serviceResponse.EnsureResponseIsSuccessful();
			serviceResponse.Close();
		}

		public static void connect(ServiceClient client, OnReadyStateChangeListener listener) {
			ServiceQueryParams serviceQueryParams = new ServiceQueryParams();
			string uri = "DiverseService/connect";
			ServiceResponse serviceResponse = client.OpenRequest(new Uri(uri, UriKind.Relative), serviceQueryParams).Send("POST", listener);
			serviceResponse.EnsureResponseIsSuccessful();
			serviceResponse.Close();
		}

		public static void dial(ServiceClient client, string number, OnReadyStateChangeListener listener) {
			ServiceQueryParams serviceQueryParams = new ServiceQueryParams();
			serviceQueryParams.Add("number", number);
			string uri = "DiverseService/dial";
			ServiceResponse serviceResponse = client.OpenRequest(new Uri(uri, UriKind.Relative), serviceQueryParams).Send("POST", listener);
			serviceResponse.EnsureResponseIsSuccessful();
			serviceResponse.Close();
		}

		/// <summary>
		/// Reads the XML content into RootDeviceInfo only after the status check has returned.
		/// </summary>
		public static RootDeviceInfo getRootDeviceInfo(ServiceClient client, OnReadyStateChangeListener listener) {
			ServiceQueryParams serviceQueryParams = new ServiceQueryParams();
			string uri = "DiverseService/getRootDeviceInfo";
			ServiceResponse serviceResponse = client.OpenRequest(new Uri(uri, UriKind.Relative), serviceQueryParams).Send("GET", listener);
			serviceResponse.EnsureResponseIsSuccessful();
			return serviceResponse.Content.ReadAsXmlSerializable<RootDeviceInfo>();
		}

		/// <summary>
		/// The response content is returned as a stream and the response is not closed here,
		/// leaving the returned stream with the caller.
		/// </summary>
		public static Stream getWallpaper(ServiceClient client, OnReadyStateChangeListener listener) {
			ServiceQueryParams serviceQueryParams = new ServiceQueryParams();
			string uri = "DiverseService/getWallpaper";
			ServiceResponse serviceResponse = client.OpenRequest(new Uri(uri, UriKind.Relative), serviceQueryParams).Send("GET", listener);
			serviceResponse.EnsureResponseIsSuccessful();
			return serviceResponse.Content.Read();
		}

		/// <summary>
		/// keepAlive returns the body as text, while keepAliveEx just below hits a separate path
		/// and parses the body as a DeviceStatus.
		/// </summary>
		public static string keepAlive(ServiceClient client, OnReadyStateChangeListener listener) {
			ServiceQueryParams serviceQueryParams = new ServiceQueryParams();
			string uri = "DiverseService/keepAlive";
			ServiceResponse serviceResponse = client.OpenRequest(new Uri(uri, UriKind.Relative), serviceQueryParams).Send("GET", listener);
			serviceResponse.EnsureResponseIsSuccessful();
			return serviceResponse.Content.ReadAsString();
		}

		public static DeviceStatus keepAliveEx(ServiceClient client, OnReadyStateChangeListener listener) {
			ServiceQueryParams serviceQueryParams = new ServiceQueryParams();
			string uri = "DiverseService/keepAliveEx";
			ServiceResponse serviceResponse = client.OpenRequest(new Uri(uri, UriKind.Relative), serviceQueryParams).Send("GET", listener);
			serviceResponse.EnsureResponseIsSuccessful();
			return serviceResponse.Content.ReadAsXmlSerializable<DeviceStatus>();
		}

		public static void requestRestart(ServiceClient client, OnReadyStateChangeListener listener) {
			ServiceQueryParams serviceQueryParams = new ServiceQueryParams();
			string uri = "DiverseService/requestRestart";
			ServiceResponse serviceResponse = client.OpenRequest(new Uri(uri, UriKind.Relative), serviceQueryParams).Send("POST", listener);
			serviceResponse.EnsureResponseIsSuccessful();
			serviceResponse.Close();
		}

		/// <summary>
		/// The stream is attached under the name body before Send, and since there is no result the
		/// response is closed after the check.
		/// </summary>
		public static void setWallpaper(ServiceClient client, Stream body, OnReadyStateChangeListener listener) {
			ServiceQueryParams serviceQueryParams = new ServiceQueryParams();
			string uri = "DiverseService/setWallpaper";
			ServiceRequest req = client.OpenRequest(new Uri(uri, UriKind.Relative), serviceQueryParams);
			req.AddRequestBody("body", body);
			ServiceResponse serviceResponse = req.Send("POST", listener);
			serviceResponse.EnsureResponseIsSuccessful();
			serviceResponse.Close();
		}

		/// <summary>
		/// The host argument goes out as a request header rather than a query parameter; the
		/// description is returned as raw text.
		/// </summary>
		public static string service_wadl(ServiceClient client, string host, OnReadyStateChangeListener listener) {
			ServiceQueryParams serviceQueryParams = new ServiceQueryParams();
			string uri = "DiverseService/service.wadl";
			ServiceRequest req = client.OpenRequest(new Uri(uri, UriKind.Relative), serviceQueryParams);
			req.AddRequestHeader("host", host);
			ServiceResponse serviceResponse = req.Send("GET", listener);
			serviceResponse.EnsureResponseIsSuccessful();
			return serviceResponse.Content.ReadAsString();
		}
	}
}
