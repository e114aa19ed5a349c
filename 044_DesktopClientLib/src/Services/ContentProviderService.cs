/*
 * Wraps each remote ContentProviderService operation in a static method. Each method builds query
 * parameters and opens a request on the supplied ServiceClient with a relative path. Where needed
 * it attaches a body or header, then sends with a fixed verb and passes the listener to Send.
 * Every method calls EnsureResponseIsSuccessful before touching the content. It then deserializes
 * the XML into the result type, returns the raw stream or string, or closes the response when
 * nothing comes back.
 */
using DesktopClientLib;
using DesktopClientLib.ServiceHttpClient;
using System;
using System.IO;

namespace DesktopClientLib.Services {

	/// <summary>
	/// All members are static and the class holds no fields, so each call depends only on the
	/// client, its arguments and the listener.
	/// </summary>
	public class ContentProviderService : AbstractService {
		/// <summary>
		/// Posts the given view as the request body named body and reads back an UpdateResult;
		/// removeRows and updateRows follow the same shape and differ only in the endpoint path.
		/// </summary>
		public static UpdateResult addRows(ServiceClient client, view body, OnReadyStateChangeListener listener) {
			// Created empty because this call carries no query parameters, yet OpenRequest still
			// takes the object.
			ServiceQueryParams serviceQueryParams = new ServiceQueryParams();
			string uri = "ContentProviderService/addRows";
			// The request is kept in a local so the body can be attached before Send; the one-line
			// chain used by the GET methods has no room for that step.
			ServiceRequest req = client.OpenRequest(new Uri(uri, UriKind.Relative), serviceQueryParams);
			req.AddRequestBody("body", body);
			ServiceResponse serviceResponse = req.Send("POST", listener);
			// The status check comes before reading the content, so ReadAsXmlSerializable only
			// runs on a response that passed it.
			serviceResponse.EnsureResponseIsSuccessful();
			return serviceResponse.Content.ReadAsXmlSerializable<UpdateResult>();
		}

		public static DatabaseDefinitions description(ServiceClient client, OnReadyStateChangeListener listener) {
			ServiceQueryParams serviceQueryParams = new ServiceQueryParams();
			string uri = "ContentProviderService/description";
			ServiceResponse serviceResponse = client.OpenRequest(new Uri(uri, UriKind.Relative), serviceQueryParams).Send("GET", listener);
			serviceResponse.EnsureResponseIsSuccessful();
			return serviceResponse.Content.ReadAsXmlSerializable<DatabaseDefinitions>();
		}

		public static ArrayOfString getDatabaseList(ServiceClient client, string target, OnReadyStateChangeListener listener) {
			ServiceQueryParams serviceQueryParams = new ServiceQueryParams();
			serviceQueryParams.Add("target", target);
			string uri = "ContentProviderService/getDatabaseList";
			ServiceResponse serviceResponse = client.OpenRequest(new Uri(uri, UriKind.Relative), serviceQueryParams).Send("GET", listener);
			serviceResponse.EnsureResponseIsSuccessful();
			return serviceResponse.Content.ReadAsXmlSerializable<ArrayOfString>();
		}

		/// <summary>
		/// Every argument, including start, count and level, goes out unchanged as a query
		/// parameter; for example start 20 and count 10 are sent as those two numbers, with no
		/// range check made on this side.
		/// </summary>
		public static view query(ServiceClient client, string target, string columns, int start, int count, int level, OnReadyStateChangeListener listener) {
			ServiceQueryParams serviceQueryParams = new ServiceQueryParams();
			serviceQueryParams.Add("target", target);
			serviceQueryParams.Add("columns", columns);
			serviceQueryParams.Add("start", start);
			serviceQueryParams.Add("count", count);
			serviceQueryParams.Add("level", level);
			string uri = "ContentProviderService/query";
			ServiceResponse serviceResponse = client.OpenRequest(new Uri(uri, UriKind.Relative), serviceQueryParams).Send("GET", listener);
			serviceResponse.EnsureResponseIsSuccessful();
			return serviceResponse.Content.ReadAsXmlSerializable<view>();
		}

		/// <summary>
		/// Returns the response content as a stream without closing the response here, so the
		/// caller holds the stream once this returns.
		/// </summary>
		public static Stream readMediaStore(ServiceClient client, string target, OnReadyStateChangeListener listener) {
			ServiceQueryParams serviceQueryParams = new ServiceQueryParams();
			serviceQueryParams.Add("target", target);
			string uri = "ContentProviderService/readMediaStore";
			ServiceResponse serviceResponse = client.OpenRequest(new Uri(uri, UriKind.Relative), serviceQueryParams).Send("GET", listener);
			serviceResponse.EnsureResponseIsSuccessful();
			return serviceResponse.Content.Read();
		}

		public static UpdateResult removeRows(ServiceClient client, view body, OnReadyStateChangeListener listener) {
			ServiceQueryParams serviceQueryParams = new ServiceQueryParams();
			string uri = "ContentProviderService/removeRows";
			ServiceRequest req = client.OpenRequest(new Uri(uri, UriKind.Relative), serviceQueryParams);
			req.AddRequestBody("body", body);
			ServiceResponse serviceResponse = req.Send("POST", listener);
			serviceResponse.EnsureResponseIsSuccessful();
			return serviceResponse.Content.ReadAsXmlSerializable<UpdateResult>();
		}

		/// <summary>
		/// Nothing is read from the response, so it is closed right after the status check instead
		/// of being returned.
		/// </summary>
		public static void triggerMediaScanner(ServiceClient client, string path, OnReadyStateChangeListener listener) {
			ServiceQueryParams serviceQueryParams = new ServiceQueryParams();
			serviceQueryParams.Add("path", path);
			string uri = "ContentProviderService/triggerMediaScanner";
			ServiceResponse serviceResponse = client.OpenRequest(new Uri(uri, UriKind.Relative), serviceQueryParams).Send("POST", listener);
			serviceResponse.EnsureResponseIsSuccessful();
			serviceResponse.Close();
		}

		public static UpdateResult updateRows(ServiceClient client, view body, OnReadyStateChangeListener listener) {
			ServiceQueryParams serviceQueryParams = new ServiceQueryParams();
			string uri = "ContentProviderService/updateRows";
			ServiceRequest req = client.OpenRequest(new Uri(uri, UriKind.Relative), serviceQueryParams);
			req.AddRequestBody("body", body);
			ServiceResponse serviceResponse = req.Send("POST", listener);
			serviceResponse.EnsureResponseIsSuccessful();
			return serviceResponse.Content.ReadAsXmlSerializable<UpdateResult>();
		}

		/// <summary>
		/// Sends a stream body and returns the response text as a plain string rather than a
		/// deserialized type.
		/// </summary>
		public static string writeMediaStore(ServiceClient client, string target, Stream body, OnReadyStateChangeListener listener) {
			ServiceQueryParams serviceQueryParams = new ServiceQueryParams();
			serviceQueryParams.Add("target", target);
			string uri = "ContentProviderService/writeMediaStore";
			ServiceRequest req = client.OpenRequest(new Uri(uri, UriKind.Relative), serviceQueryParams);
			req.AddRequestBody("body", body);
			ServiceResponse serviceResponse = req.Send("POST", listener);
			serviceResponse.EnsureResponseIsSuccessful();
			return serviceResponse.Content.ReadAsString();
		}

		/// <summary>
		/// Unlike the other methods, the host value travels as a request header, not a query
		/// parameter, and the description comes back as raw text.
		/// </summary>
		public static string service_wadl(ServiceClient client, string host, OnReadyStateChangeListener listener) {
			ServiceQueryParams serviceQueryParams = new ServiceQueryParams();
			string uri = "ContentProviderService/service.wadl";
			ServiceRequest req = client.OpenRequest(new Uri(uri, UriKind.Relative), serviceQueryParams);
			req.AddRequestHeader("host", host);
			ServiceResponse serviceResponse = req.Send("GET", listener);
			serviceResponse.EnsureResponseIsSuccessful();
			return serviceResponse.Content.ReadAsString();
		}
	}
}
