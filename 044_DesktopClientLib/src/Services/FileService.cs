/*
 * Maps each remote FileService endpoint to a static method that takes a path or similar arguments
 * and turns them into query parameters. The method opens a request on the supplied ServiceClient
 * at a relative path and sends it with the caller's listener. Most calls, including create,
 * delete, rename, mkdir and the setters, go out as GET with everything in the query. Only
 * formUpload, upload and write send a POST with a stream body. After the success check, a method
 * deserializes XML into a result type, returns the content as a stream or string, or closes the
 * response when there is no result.
 */
using DesktopClientLib.ServiceHttpClient;
using System;
using System.IO;

namespace DesktopClientLib.Services {
	/// <summary>
	/// Has no fields; every method depends only on the client, its arguments and the listener it
	/// forwards to Send.
	/// </summary>
	public class FileService : AbstractService {
		/// <summary>
		/// Looks up one path and parses the reply as a File; getFileInfo sends the same path
		/// parameter to a different endpoint and parses the same type.
		/// </summary>
		public static File browseByPath(ServiceClient client, string path, OnReadyStateChangeListener listener) {
			ServiceQueryParams serviceQueryParams = new ServiceQueryParams();
			serviceQueryParams.Add("path", path);
			string uri = "FileService/browseByPath";
			ServiceResponse serviceResponse = client.OpenRequest(new Uri(uri, UriKind.Relative), serviceQueryParams).Send("GET", listener);
			serviceResponse.EnsureResponseIsSuccessful();
			return serviceResponse.Content.ReadAsXmlSerializable<File>();
		}

		/// <summary>
		/// The parameter already uses the name uri, so the endpoint path lives in uri2, since C#
		/// forbids a local with the same name as a parameter in the same method.
		/// </summary>
		public static File browseByUri(ServiceClient client, string uri, OnReadyStateChangeListener listener) {
			ServiceQueryParams serviceQueryParams = new ServiceQueryParams();
			serviceQueryParams.Add("uri", uri);
			string uri2 = "FileService/browseByUri";
			ServiceResponse serviceResponse = client.OpenRequest(new Uri(uri2, UriKind.Relative), serviceQueryParams).Send("GET", listener);
			serviceResponse.EnsureResponseIsSuccessful();
			return serviceResponse.Content.ReadAsXmlSerializable<File>();
		}

		/// <summary>
		/// Takes no arguments, so the query parameter object stays empty and the result is parsed
		/// as a single File.
		/// </summary>
		public static File browseRoots(ServiceClient client, OnReadyStateChangeListener listener) {
			ServiceQueryParams serviceQueryParams = new ServiceQueryParams();
			string uri = "FileService/browseRoots";
			ServiceResponse serviceResponse = client.OpenRequest(new Uri(uri, UriKind.Relative), serviceQueryParams).Send("GET", listener);
			serviceResponse.EnsureResponseIsSuccessful();
			return serviceResponse.Content.ReadAsXmlSerializable<File>();
		}

		/// <summary>
		/// No body is sent; the path travels in the query of a GET request, and the response is
		/// closed after the status check since nothing is read.
		/// </summary>
		public static void create(ServiceClient client, string path, OnReadyStateChangeListener listener) {
			ServiceQueryParams serviceQueryParams = new ServiceQueryParams();
			serviceQueryParams.Add("path", path);
			string uri = "FileService/create";
			ServiceResponse serviceResponse = client.OpenRequest(new Uri(uri, UriKind.Relative), serviceQueryParams).Send("GET", listener);
			serviceResponse.EnsureResponseIsSuccessful();
			serviceResponse.Close();
		}

		/// <summary>
		/// Same request shape as create, only the endpoint path differs, so any difference in
		/// outcome comes from the server rather than this code.
		/// </summary>
		public static void createAlways(ServiceClient client, string path, OnReadyStateChangeListener listener) {
			ServiceQueryParams serviceQueryParams = new ServiceQueryParams();
			serviceQueryParams.Add("path", path);
			string uri = "FileService/createAlways";
			ServiceResponse serviceResponse = client.OpenRequest(new Uri(uri, UriKind.Relative), serviceQueryParams).Send("GET", listener);
			serviceResponse.EnsureResponseIsSuccessful();
			serviceResponse.Close();
		}

		/// <summary>
		/// Only the path is sent, again as a GET query parameter, and the response is closed once
		/// the check returns.
		/// </summary>
		public static void delete(ServiceClient client, string path, OnReadyStateChangeListener listener) {
			ServiceQueryParams serviceQueryParams = new ServiceQueryParams();
			serviceQueryParams.Add("path", path);
			string uri = "FileService/delete";
			ServiceResponse serviceResponse = client.OpenRequest(new Uri(uri, UriKind.Relative), serviceQueryParams).Send("GET", listener);
			serviceResponse.EnsureResponseIsSuccessful();
			serviceResponse.Close();
		}

		/// <summary>
		/// Unlike upload, the stream is attached under the name file instead of body, while path
		/// still rides in the query.
		/// </summary>
		public static void formUpload(ServiceClient client, string path, Stream file, OnReadyStateChangeListener listener) {
			ServiceQueryParams serviceQueryParams = new ServiceQueryParams();
			serviceQueryParams.Add("path", path);
			string uri = "FileService/formUpload";
			ServiceRequest req = client.OpenRequest(new Uri(uri, UriKind.Relative), serviceQueryParams);
			req.AddRequestBody("file", file);
			ServiceResponse serviceResponse = req.Send("POST", listener);
			serviceResponse.EnsureResponseIsSuccessful();
			serviceResponse.Close();
		}

		/// <summary>
		/// Needs no path; the reply is deserialized as EnvironmentInfo once the status check
		/// returns.
		/// </summary>
		public static EnvironmentInfo getEnvironmentInfo(ServiceClient client, OnReadyStateChangeListener listener) {
			ServiceQueryParams serviceQueryParams = new ServiceQueryParams();
			string uri = "FileService/getEnvironmentInfo";
			ServiceResponse serviceResponse = client.OpenRequest(new Uri(uri, UriKind.Relative), serviceQueryParams).Send("GET", listener);
			serviceResponse.EnsureResponseIsSuccessful();
			return serviceResponse.Content.ReadAsXmlSerializable<EnvironmentInfo>();
		}

		public static FSStats getFSStats(ServiceClient client, string path, OnReadyStateChangeListener listener) {
			ServiceQueryParams serviceQueryParams = new ServiceQueryParams();
			serviceQueryParams.Add("path", path);
			string uri = "FileService/getFSStats";
			ServiceResponse serviceResponse = client.OpenRequest(new Uri(uri, UriKind.Relative), serviceQueryParams).Send("GET", listener);
			serviceResponse.EnsureResponseIsSuccessful();
			return serviceResponse.Content.ReadAsXmlSerializable<FSStats>();
		}

		public static FileAttributes getFileAttibutes(ServiceClient client, string path, OnReadyStateChangeListener listener) {
			ServiceQueryParams serviceQueryParams = new ServiceQueryParams();
			serviceQueryParams.Add("path", path);
			string uri = "FileService/getFileAttibutes";
			ServiceResponse serviceResponse = client.OpenRequest(new Uri(uri, UriKind.Relative), serviceQueryParams).Send("GET", listener);
			serviceResponse.EnsureResponseIsSuccessful();
			return serviceResponse.Content.ReadAsXmlSerializable<FileAttributes>();
		}

		public static File getFileInfo(ServiceClient client, string path, OnReadyStateChangeListener listener) {
			ServiceQueryParams serviceQueryParams = new ServiceQueryParams();
			serviceQueryParams.Add("path", path);
			string uri = "FileService/getFileInfo";
			ServiceResponse serviceResponse = client.OpenRequest(new Uri(uri, UriKind.Relative), serviceQueryParams).Send("GET", listener);
			serviceResponse.EnsureResponseIsSuccessful();
			return serviceResponse.Content.ReadAsXmlSerializable<File>();
		}

		/// <summary>
		/// getFilePathInfo and getFileUriInfo below both send the path parameter, but read the
		/// reply into FilePathInfo and FileUriInfo respectively.
		/// </summary>
		public static FilePathInfo getFilePathInfo(ServiceClient client, string path, OnReadyStateChangeListener listener) {
			ServiceQueryParams serviceQueryParams = new ServiceQueryParams();
			serviceQueryParams.Add("path", path);
			string uri = "FileService/getFilePathInfo";
			ServiceResponse serviceResponse = client.OpenRequest(new Uri(uri, UriKind.Relative), serviceQueryParams).Send("GET", listener);
			serviceResponse.EnsureResponseIsSuccessful();
			return serviceResponse.Content.ReadAsXmlSerializable<FilePathInfo>();
		}

		public static FileUriInfo getFileUriInfo(ServiceClient client, string path, OnReadyStateChangeListener listener) {
			ServiceQueryParams serviceQueryParams = new ServiceQueryParams();
			serviceQueryParams.Add("path", path);
			string uri = "FileService/getFileUriInfo";
			ServiceResponse serviceResponse = client.OpenRequest(new Uri(uri, UriKind.Relative), serviceQueryParams).Send("GET", listener);
			serviceResponse.EnsureResponseIsSuccessful();
			return serviceResponse.Content.ReadAsXmlSerializable<FileUriInfo>();
		}

		/// <summary>
		/// listDirectory and listFiles send the same single path parameter and differ only in
		/// endpoint and in the type the XML is read into, DirectoryList versus FileNames.
		/// </summary>
		public static DirectoryList listDirectory(ServiceClient client, string path, OnReadyStateChangeListener listener) {
			ServiceQueryParams serviceQueryParams = new ServiceQueryParams();
			serviceQueryParams.Add("path", path);
			string uri = "FileService/listDirectory";
			ServiceResponse serviceResponse = client.OpenRequest(new Uri(uri, UriKind.Relative), serviceQueryParams).Send("GET", listener);
			serviceResponse.EnsureResponseIsSuccessful();
			return serviceResponse.Content.ReadAsXmlSerializable<DirectoryList>();
		}

		public static FileNames listFiles(ServiceClient client, string path, OnReadyStateChangeListener listener) {
			ServiceQueryParams serviceQueryParams = new ServiceQueryParams();
			serviceQueryParams.Add("path", path);
			string uri = "FileService/listFiles";
			ServiceResponse serviceResponse = client.OpenRequest(new Uri(uri, UriKind.Relative), serviceQueryParams).Send("GET", listener);
			serviceResponse.EnsureResponseIsSuccessful();
			return serviceResponse.Content.ReadAsXmlSerializable<FileNames>();
		}

		/// <summary>
		/// mkdir and mkdirs, just below, build identical GET requests except for the endpoint path;
		/// the response is closed once the check has passed.
		/// </summary>
		public static void mkdir(ServiceClient client, string path, OnReadyStateChangeListener listener) {
			ServiceQueryParams serviceQueryParams = new ServiceQueryParams();
			serviceQueryParams.Add("path", path);
			string uri = "FileService/mkdir";
			ServiceResponse serviceResponse = client.OpenRequest(new Uri(uri, UriKind.Relative), serviceQueryParams).Send("GET", listener);
			serviceResponse.EnsureResponseIsSuccessful();
			serviceResponse.Close();
		}

		public static void mkdirs(ServiceClient client, string path, OnReadyStateChangeListener listener) {
			ServiceQueryParams serviceQueryParams = new ServiceQueryParams();
			serviceQueryParams.Add("path", path);
			string uri = "FileService/mkdirs";
			ServiceResponse serviceResponse = client.OpenRequest(new Uri(uri, UriKind.Relative), serviceQueryParams).Send("GET", listener);
			serviceResponse.EnsureResponseIsSuccessful();
			serviceResponse.Close();
		}

		/// <summary>
		/// offset and limit are sent as given, with no range check here; for example offset 4096
		/// and limit 1024 go out as those two query values. The content is returned as a stream
		/// without closing the response, so the caller holds it.
		/// </summary>
		public static Stream read(ServiceClient client, string path, long offset, long limit, OnReadyStateChangeListener listener) {
			ServiceQueryParams serviceQueryParams = new ServiceQueryParams();
			serviceQueryParams.Add("path", path);
			serviceQueryParams.Add("offset", offset);
			serviceQueryParams.Add("limit", limit);
			string uri = "FileService/read";
			ServiceResponse serviceResponse = client.OpenRequest(new Uri(uri, UriKind.Relative), serviceQueryParams).Send("GET", listener);
			serviceResponse.EnsureResponseIsSuccessful();
			return serviceResponse.Content.Read();
		}

		/// <summary>
		/// Sends both path and dest as query parameters of one GET request, and the response is
		/// closed after the check since there is no result.
		/// </summary>
		public static void rename(ServiceClient client, string path, string dest, OnReadyStateChangeListener listener) {
			ServiceQueryParams serviceQueryParams = new ServiceQueryParams();
			serviceQueryParams.Add("path", path);
			serviceQueryParams.Add("dest", dest);
			string uri = "FileService/rename";
			ServiceResponse serviceResponse = client.OpenRequest(new Uri(uri, UriKind.Relative), serviceQueryParams).Send("GET", listener);
			serviceResponse.EnsureResponseIsSuccessful();
			serviceResponse.Close();
		}

		/// <summary>
		/// time is a long passed through untouched; nothing here converts it, so its unit is
		/// whatever the server expects.
		/// </summary>
		public static void setLastModified(ServiceClient client, string path, long time, OnReadyStateChangeListener listener) {
			ServiceQueryParams serviceQueryParams = new ServiceQueryParams();
			serviceQueryParams.Add("path", path);
			serviceQueryParams.Add("time", time);
			string uri = "FileService/setLastModified";
			ServiceResponse serviceResponse = client.OpenRequest(new Uri(uri, UriKind.Relative), serviceQueryParams).Send("GET", listener);
			serviceResponse.EnsureResponseIsSuccessful();
			serviceResponse.Close();
		}

		public static void setReadOnly(ServiceClient client, string path, OnReadyStateChangeListener listener) {
			ServiceQueryParams serviceQueryParams = new ServiceQueryParams();
			serviceQueryParams.Add("path", path);
			string uri = "FileService/setReadOnly";
			ServiceResponse serviceResponse = client.OpenRequest(new Uri(uri, UriKind.Relative), serviceQueryParams).Send("GET", listener);
			serviceResponse.EnsureResponseIsSuccessful();
			serviceResponse.Close();
		}

		/// <summary>
		/// Posts the stream under the name body with path in the query; the response is closed
		/// because there is no result to read.
		/// </summary>
		public static void upload(ServiceClient client, string path, Stream body, OnReadyStateChangeListener listener) {
			ServiceQueryParams serviceQueryParams = new ServiceQueryParams();
			serviceQueryParams.Add("path", path);
			string uri = "FileService/upload";
			ServiceRequest req = client.OpenRequest(new Uri(uri, UriKind.Relative), serviceQueryParams);
			req.AddRequestBody("body", body);
			ServiceResponse serviceResponse = req.Send("POST", listener);
			serviceResponse.EnsureResponseIsSuccessful();
			serviceResponse.Close();
		}

		/// <summary>
		/// append is sent as a bool query parameter next to path while the data goes in the body
		/// under the name body, so both are set before Send.
		/// </summary>
		public static void write(ServiceClient client, string path, bool append, Stream body, OnReadyStateChangeListener listener) {
			ServiceQueryParams serviceQueryParams = new ServiceQueryParams();
			serviceQueryParams.Add("path", path);
			serviceQueryParams.Add("append", append);
			string uri = "FileService/write";
			ServiceRequest req = client.OpenRequest(new Uri(uri, UriKind.Relative), serviceQueryParams);
			req.AddRequestBody("body", body);
			ServiceResponse serviceResponse = req.Send("POST", listener);
			serviceResponse.EnsureResponseIsSuccessful();
			serviceResponse.Close();
		}

		/// <summary>
		/// As in the other service classes, host becomes a request header instead of a query
		/// parameter, and the text is returned unparsed.
		/// </summary>
		public static string service_wadl(ServiceClient client, string host, OnReadyStateChangeListener listener) {
			ServiceQueryParams serviceQueryParams = new ServiceQueryParams();
			string uri = "FileService/service.wadl";
			ServiceRequest req = client.OpenRequest(new Uri(uri, UriKind.Relative), serviceQueryParams);
			req.AddRequestHeader("host", host);
			ServiceResponse serviceResponse = req.Send("GET", listener);
			serviceResponse.EnsureResponseIsSuccessful();
			return serviceResponse.Content.ReadAsString();
		}
	}
}
