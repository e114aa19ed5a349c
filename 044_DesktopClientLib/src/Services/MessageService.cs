/*
 * Wraps the remote message operations in static calls that each build query parameters, send a GET
 * under MessageService through the given client with the caller's listener, check the response,
 * then read its content. No state is shared between calls. The split request returns an XML
 * collection of strings, while the other two return raw text.
 */
using System;
using System.Xml.Serialization;
using DesktopClientLib.Serializable;
using DesktopClientLib.ServiceHttpClient;

namespace DesktopClientLib.Services
{
	public class MessageService : AbstractService
	{
		public static CollectionOfString divideMessage(ServiceClient client, String message, OnReadyStateChangeListener listener)
		{
			ServiceQueryParams queryParams = new ServiceQueryParams();
			// The whole message goes in the query string, and the server's pieces come back as a
			// deserialized string collection.
			queryParams.Add("message", message);
			String encodePath = "MessageService/divideMessage";
			ServiceResponse response = client.OpenRequest(new Uri(encodePath, UriKind.Relative), queryParams).Send("GET", listener);
			response.EnsureResponseIsSuccessful();
			return response.Content.ReadAsXmlSerializable<CollectionOfString>();
		}
		
		public static String sendShortMessage(ServiceClient client, String destination, String message, OnReadyStateChangeListener listener)
		{
			ServiceQueryParams queryParams = new ServiceQueryParams();
			// Destination and text are both sent as query parameters of a GET; the reply is
			// returned unparsed.
			queryParams.Add("destination", destination);
			queryParams.Add("message", message);
			String encodePath = "MessageService/sendShortMessage";
			ServiceResponse response = client.OpenRequest(new Uri(encodePath, UriKind.Relative), queryParams).Send("GET", listener);
			response.EnsureResponseIsSuccessful();
			return response.Content.ReadAsString();
		}
		
		public static String service_wadl(ServiceClient client, String host, OnReadyStateChangeListener listener)
		{
			ServiceQueryParams queryParams = new ServiceQueryParams();
			String encodePath = "MessageService/service.wadl";
			ServiceRequest request = client.OpenRequest(new Uri(encodePath, UriKind.Relative), queryParams);
			// As in the media service, the caller's host is sent as a header and the WADL text is
			// returned as is.
			request.AddRequestHeader("host", host);
			ServiceResponse response = request.Send("GET", listener);
			response.EnsureResponseIsSuccessful();
			return response.Content.ReadAsString();
		}
	}
}
