/*
 * Wraps each remote media operation in a static call that builds query parameters, opens a request
 * on a relative path under MediaService through the given ServiceClient, sends it with a fixed
 * HTTP verb and the caller's listener, checks the response and turns its content into a result.
 * The methods share no state, so each call depends only on its arguments and the client. Results
 * come back as XML-deserialized collections, plain strings or a raw stream. The two calls that
 * return nothing close the response themselves.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using DesktopClientLib.Serializable;
using DesktopClientLib.ServiceHttpClient;

namespace DesktopClientLib.Services
{
	public class MediaService : AbstractService
	{
		public static playlistLMT addAudioToPlaylist(ServiceClient client, Int64 audioId, Int64 playOrder, Int64 playlistId, OnReadyStateChangeListener listener)
		{
			ServiceQueryParams queryParams = new ServiceQueryParams();
			queryParams.Add("audioId", audioId);
			queryParams.Add("playOrder", playOrder);
			queryParams.Add("playlistId", playlistId);
			String encodePath = "MediaService/addAudioToPlaylist";
			// OpenRequest and Send are chained because nothing is added between them; methods that
			// send a body or header keep the request in a variable first.
			ServiceResponse response = client.OpenRequest(new Uri(encodePath, UriKind.Relative), queryParams).Send("POST", listener);
			// The success check comes before the content is touched, and every method here keeps
			// that order.
			response.EnsureResponseIsSuccessful();
			return response.Content.ReadAsXmlSerializable<playlistLMT>();
		}
		
		public static CollectionOfMSPlaylist addPlaylists(ServiceClient client, CollectionOfMSPlaylist body, OnReadyStateChangeListener listener)
		{
			ServiceQueryParams queryParams = new ServiceQueryParams();
			String encodePath = "MediaService/addPlaylists";
			ServiceRequest request = client.OpenRequest(new Uri(encodePath, UriKind.Relative), queryParams);
			// The playlists travel as a typed body named body while the query set stays empty; the
			// reply is deserialized as the same collection type.
			request.AddRequestBody<CollectionOfMSPlaylist>("body", body);
			ServiceResponse response = request.Send("POST", listener);
			response.EnsureResponseIsSuccessful();
			return response.Content.ReadAsXmlSerializable<CollectionOfMSPlaylist>();
		}
		
		public static void deletePlaylist(ServiceClient client, Int64 playlistId, OnReadyStateChangeListener listener)
		{
			ServiceQueryParams queryParams = new ServiceQueryParams();
			queryParams.Add("playlistId", playlistId);
			String encodePath = "MediaService/deletePlaylist";
			ServiceResponse response = client.OpenRequest(new Uri(encodePath, UriKind.Relative), queryParams).Send("POST", listener);
			response.EnsureResponseIsSuccessful();
			// A void call reads nothing, so the response is closed here instead of being handed
			// back.
			response.Close();
		}
		
		public static void deletePlaylists(ServiceClient client, Collection body, OnReadyStateChangeListener listener)
		{
			ServiceQueryParams queryParams = new ServiceQueryParams();
			String encodePath = "MediaService/deletePlaylists";
			ServiceRequest request = client.OpenRequest(new Uri(encodePath, UriKind.Relative), queryParams);
			// The playlists to delete are named by the Collection body rather than by a query
			// parameter, unlike the single-playlist call above.
			request.AddRequestBody<Collection>("body", body);
			ServiceResponse response = request.Send("POST", listener);
			response.EnsureResponseIsSuccessful();
			response.Close();
		}
		
		public static Stream getAudioFile(ServiceClient client, Int64 audioId, OnReadyStateChangeListener listener)
		{
			ServiceQueryParams queryParams = new ServiceQueryParams();
			queryParams.Add("audioId", audioId);
			String encodePath = "MediaService/getAudioFile";
			ServiceResponse response = client.OpenRequest(new Uri(encodePath, UriKind.Relative), queryParams).Send("GET", listener);
			response.EnsureResponseIsSuccessful();
			// The content is returned as a Stream and the response is not closed here, so the
			// caller holds the audio data and should dispose the stream when done with it.
			return response.Content.Read();
		}
		
		public static CollectionOfMSAudio getAudios(ServiceClient client, Int64 playlistId, OnReadyStateChangeListener listener)
		{
			ServiceQueryParams queryParams = new ServiceQueryParams();
			queryParams.Add("playlistId", playlistId);
			String encodePath = "MediaService/getAudios";
			ServiceResponse response = client.OpenRequest(new Uri(encodePath, UriKind.Relative), queryParams).Send("GET", listener);
			response.EnsureResponseIsSuccessful();
			return response.Content.ReadAsXmlSerializable<CollectionOfMSAudio>();
		}
		
		public static CollectionOfMSPlaylist getPlaylists(ServiceClient client, OnReadyStateChangeListener listener)
		{
			ServiceQueryParams queryParams = new ServiceQueryParams();
			String encodePath = "MediaService/getPlaylists";
			ServiceResponse response = client.OpenRequest(new Uri(encodePath, UriKind.Relative), queryParams).Send("GET", listener);
			response.EnsureResponseIsSuccessful();
			return response.Content.ReadAsXmlSerializable<CollectionOfMSPlaylist>();
		}
		
		public static String removeAudioFromPlaylist(ServiceClient client, Int64 audioId, Int64 playlistId, Boolean deleting, OnReadyStateChangeListener listener)
		{
			ServiceQueryParams queryParams = new ServiceQueryParams();
			queryParams.Add("audioId", audioId);
			queryParams.Add("playlistId", playlistId);
			// The deleting flag travels as a query parameter beside the two ids; the reply is
			// returned as raw text, not parsed.
			queryParams.Add("deleting", deleting);
			String encodePath = "MediaService/removeAudioFromPlaylist";
			ServiceResponse response = client.OpenRequest(new Uri(encodePath, UriKind.Relative), queryParams).Send("GET", listener);
			response.EnsureResponseIsSuccessful();
			return response.Content.ReadAsString();
		}
		
		public static String removeAudiosFromPlaylist(ServiceClient client, Int64 playlistId, Boolean deleting, String body, OnReadyStateChangeListener listener)
		{
			ServiceQueryParams queryParams = new ServiceQueryParams();
			queryParams.Add("playlistId", playlistId);
			queryParams.Add("deleting", deleting);
			String encodePath = "MediaService/removeAudiosFromPlaylist";
			ServiceRequest request = client.OpenRequest(new Uri(encodePath, UriKind.Relative), queryParams);
			// The body here is a plain string added through the non-generic AddRequestBody, unlike
			// the typed collection bodies elsewhere.
			request.AddRequestBody("body", body);
			ServiceResponse response = request.Send("POST", listener);
			response.EnsureResponseIsSuccessful();
			return response.Content.ReadAsString();
		}
		
		public static CollectionOfMSMediaFileInfo scanMediaFiles(ServiceClient client, CollectionOfFilenameInfo body, OnReadyStateChangeListener listener)
		{
			ServiceQueryParams queryParams = new ServiceQueryParams();
			String encodePath = "MediaService/scanMediaFiles";
			ServiceRequest request = client.OpenRequest(new Uri(encodePath, UriKind.Relative), queryParams);
			// Filename entries go out as the body and come back as media file info, so the request
			// and reply collections differ in type.
			request.AddRequestBody<CollectionOfFilenameInfo>("body", body);
			ServiceResponse response = request.Send("POST", listener);
			response.EnsureResponseIsSuccessful();
			return response.Content.ReadAsXmlSerializable<CollectionOfMSMediaFileInfo>();
		}
		
		public static String updatePlaylist(ServiceClient client, Int64 playlistId, String playlistName, OnReadyStateChangeListener listener)
		{
			ServiceQueryParams queryParams = new ServiceQueryParams();
			queryParams.Add("playlistId", playlistId);
			// The new name travels in the query string, so how it is encoded is left to
			// ServiceQueryParams.
			queryParams.Add("playlistName", playlistName);
			String encodePath = "MediaService/updatePlaylist";
			ServiceResponse response = client.OpenRequest(new Uri(encodePath, UriKind.Relative), queryParams).Send("GET", listener);
			response.EnsureResponseIsSuccessful();
			return response.Content.ReadAsString();
		}
		
		public static String uploadMediaFile(ServiceClient client, String dir, String filename, Boolean overwriting, Stream body, OnReadyStateChangeListener listener)
		{
			ServiceQueryParams queryParams = new ServiceQueryParams();
			queryParams.Add("dir", dir);
			queryParams.Add("filename", filename);
			// The target directory, file name and overwrite flag are query parameters; the file
			// bytes travel separately as the body.
			queryParams.Add("overwriting", overwriting);
			String encodePath = "MediaService/uploadMediaFile";
			ServiceRequest request = client.OpenRequest(new Uri(encodePath, UriKind.Relative), queryParams);
			// The caller's stream is passed as the body unchanged and is not disposed here.
			request.AddRequestBody("body", body);
			ServiceResponse response = request.Send("POST", listener);
			response.EnsureResponseIsSuccessful();
			return response.Content.ReadAsString();
		}
		
		public static String service_wadl(ServiceClient client, String host, OnReadyStateChangeListener listener)
		{
			ServiceQueryParams queryParams = new ServiceQueryParams();
			String encodePath = "MediaService/service.wadl";
			ServiceRequest request = client.OpenRequest(new Uri(encodePath, UriKind.Relative), queryParams);
			// The caller's host value is set as a request header named host, the only header this
			// class sets itself; the WADL document comes back as text.
			request.AddRequestHeader("host", host);
			ServiceResponse response = request.Send("GET", listener);
			response.EnsureResponseIsSuccessful();
			return response.Content.ReadAsString();
		}
	}
}
