/*
 * Talks to a media device over HTTP and WebDAV. GetDeviceInfo reads a JSON description, Browse
 * lists a folder with PROPFIND, and GetThumbnail, Download, Upload and Delete move or remove
 * single files. Most calls are asynchronous: BeginGetResponse starts the request, a
 * DispatcherTimer aborts it after RequestTimeout, and the result reaches the caller's succeeded or
 * failed callback on the thread that completes the request. GetThumbnail, the asynchronous
 * Download and Delete share FileAction for sending, checking the status and routing errors.
 * Transfers record the device host and the current time in the static LastAccessTime map, under a
 * lock.
 */
#define CODE_ANALYSIS

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Net;
using System.Windows.Threading;
using System.Xml.Linq;

namespace Elnolin.Sdk.Helper
{
  public class WifiTransferDeviceService
  {
    /// <summary>
    /// Keyed by the host name of the request URL and holding the local time of the latest transfer
    /// activity. UpdateLastAccess locks this same instance while writing, so readers need that lock
    /// too.
    /// </summary>
    public static readonly IDictionary<string, DateTime> LastAccessTime = new Dictionary<string, DateTime>();
    private const int WebdavPort = 8989;
    private const string WebdavUserAgent = "MediaHome";
    /// <summary>
    /// 20000 ms, or 20 s. It is used both as HttpWebRequest.Timeout and as the interval of the
    /// abort timers; the timers are needed because Timeout does not apply to BeginGetResponse.
    /// </summary>
    private const int RequestTimeout = 20000;
    private const int StatusCode207 = 207;
    private const string APIDeviceInfo = "deviceInfo";
    /// <summary>
    /// 5242880 bytes, or 5 MiB, is the size of every copy buffer below; a single Read may still
    /// return fewer bytes.
    /// </summary>
    private const int BlockSize = 5242880;

    /// <summary>
    /// Fetches deviceInfo relative to url and reports the name, WebDAV URL, device id, a video-only
    /// flag and a Storage summary; a field missing from the JSON stays null or at its default.
    /// </summary>
    [SuppressMessage("Microsoft.Usage", "CA2234:PassSystemUriObjectsInsteadOfStrings")]
    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    public void GetDeviceInfo(Uri url, Action<string, string, string, bool, Storage> succeeded, Action failed)
    {
      if ((object) url == null)
          throw new ArgumentNullException(nameof (url));
      HttpWebRequest request = (HttpWebRequest) WebRequest.Create(new Uri(url, "deviceInfo"));
      request.Proxy = null;
          request.Timeout = RequestTimeout;
          request.Method = "GET";
      DispatcherTimer timer = new DispatcherTimer();
      timer.Interval = TimeSpan.FromMilliseconds(RequestTimeout);
      // The timer ticks on the dispatcher of the thread that created it, so the abort fires only
      // if that thread runs a dispatcher loop. The callback stops the timer as soon as a response
      // or an error arrives.
      timer.Tick += (sender, e) => request.Abort();
      timer.Start();
      request.BeginGetResponse(new AsyncCallback(headInfo =>
      {
        timer.Stop();
        try
        {
          using (HttpWebResponse response = (HttpWebResponse) request.EndGetResponse(headInfo))
          {
            if (response.StatusCode == HttpStatusCode.OK)
            {
              using (StreamReader inputStream = new StreamReader(response.GetResponseStream()))
              {
                string name = null;
                // Only a JSON object body casts to this dictionary; any other body throws and ends
                // in failed through the catch below.
                IDictionary<string, JToken> deviceInfo = (IDictionary<string, JToken>) JsonConvert.DeserializeObject(inputStream.ReadToEnd());
                if (deviceInfo.ContainsKey("name"))
                  name = (string) deviceInfo["name"];
                string uuid = null;
                if (deviceInfo.ContainsKey("deviceId"))
                  uuid = (string) deviceInfo["deviceId"];
                bool isVideoOnly = true;
                string webdavUrl = null;
                // Both spellings of the key are accepted, and webDavUrl wins when both appear.
                if (deviceInfo.ContainsKey("webDavUrl"))
                  webdavUrl = (string) deviceInfo["webDavUrl"];
                else if (deviceInfo.ContainsKey("webdavUrl"))
                  webdavUrl = (string) deviceInfo["webdavUrl"];
                Storage storage = new Storage()
                {
                    Name = "external"
                };
                // The total, free, video and photo values are read without presence checks, so a
                // capacity object that lacks one of them throws and the caller gets failed instead
                // of succeeded.
                if (deviceInfo.ContainsKey("capacity"))
                {
                  IDictionary<string, JToken> capacity = (IDictionary<string, JToken>) deviceInfo["capacity"];
                  storage.Capacity = (long) capacity["total"];
                  storage.Free = (long) capacity["free"];
                  storage.VideoSize = (long) capacity["video"];
                  // isVideoOnly starts true and becomes false as soon as either capacity or
                  // fileCount has an audio entry. For example, capacity without audio and
                  // fileCount with audio still gives false.
                  if (capacity.ContainsKey("audio"))
                  {
                    storage.AudioSize = (long) capacity["audio"];
                    isVideoOnly = false;
                  }
                  storage.PhotoSize = (long) capacity["photo"];
                }
                if (deviceInfo.ContainsKey("fileCount"))
                {
                  IDictionary<string, JToken> fileCount = (IDictionary<string, JToken>) deviceInfo["fileCount"];
                  storage.VideoNumber = (int) fileCount["video"];
                  if (fileCount.ContainsKey("audio"))
                  {
                    storage.AudioNumber = (int) fileCount["audio"];
                    isVideoOnly = false;
                  }
                  storage.PhotoNumber = (int) fileCount["photo"];
                }
                // succeeded runs inside the using blocks on the response thread; an exception it
                // throws is caught below and also triggers failed.
                if (succeeded != null)
                  succeeded(name, webdavUrl, uuid, isVideoOnly, storage);
              }
            }
            else if (failed != null)
              failed();
          }
        }
        catch (Exception ex)
        {
          Console.WriteLine(ex.StackTrace);
          if (failed != null)
            failed();
        }
      }), null);
    }

    /// <summary>
    /// Lists one media folder on the device through WebDAV and returns a map from unescaped href to
    /// FileItem; type both names the folder and is stored as MediaKind.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
    public void Browse(Uri url, string type, Action<IDictionary<string, FileItem>, string> succeeded = null, Action failed = null)
    {
      if ((object) url == null)
          throw new ArgumentNullException(nameof (url));
      HttpWebRequest request = (HttpWebRequest) WebRequest.Create(new Uri(string.Format(CultureInfo.CurrentCulture, "{0}://{1}:{2}/{3}", url.Scheme, url.Host, url.Port, type)));
      request.Proxy = null;
          request.Timeout = RequestTimeout;
          request.Method = "PROPFIND";
      // Depth 1 asks for the folder itself and its direct children, but no deeper levels.
      request.Headers["Depth"] = "1";
      DispatcherTimer timer = new DispatcherTimer();
      timer.Interval = TimeSpan.FromMilliseconds(RequestTimeout);
      timer.Tick += (sender, e) => request.Abort();
      timer.Start();
      request.BeginGetResponse(new AsyncCallback(asyncResult =>
      {
        timer.Stop();
        try
        {
          using (HttpWebResponse response = (HttpWebResponse) request.EndGetResponse(asyncResult))
          {
            // Only 207 Multi-Status counts as success. Error statuses raise in EndGetResponse and
            // reach the catch, and any other status that gets here goes to failed.
            if (response.StatusCode == (HttpStatusCode) StatusCode207)
            {
              IDictionary<string, FileItem> fileList = new Dictionary<string, FileItem>();
              using (StreamReader streamReader = new StreamReader(response.GetResponseStream()))
              {
                XDocument xdocument = XDocument.Load(response.GetResponseStream());
                XNamespace xnamespace = "DAV:";
                foreach (XElement descendant in xdocument.Descendants(xnamespace + "response"))
                {
                  // propstat, prop and href are read without checks, so an entry that lacks one
                  // throws and the whole listing is reported through failed.
                  XElement element = descendant.Element(xnamespace + "propstat").Element(xnamespace + "prop");
                  string href = Uri.UnescapeDataString(descendant.Element(xnamespace + "href").Value);
                  // Skips the entry for the listed folder itself: an href of /video/ trims to
                  // video and matches type.
                  if (!(href.Trim('/') == type))
                  {
                    string extension = Path.GetExtension(href);
                    // .heic entries are kept only when the reported OS major version is 10 or
                    // higher; names with any other extension, or with none, always pass.
                    if (extension == null || !extension.Equals(".heic", StringComparison.OrdinalIgnoreCase) || Environment.OSVersion.Version.Major >= 10)
                    {
                      IDictionary<string, object> metadata = new Dictionary<string, object>();
                      DateTime creationDate = DateTime.MinValue;
                      // creationdate is read without a presence check; a value that does not parse
                      // just leaves create_date out of the metadata.
                      if (DateTime.TryParse(element.Element(xnamespace + "creationdate").Value, CultureInfo.InvariantCulture, DateTimeStyles.None, out creationDate))
                        metadata["create_date"] = creationDate;
                      XElement lastModifiedElement = element.Element(xnamespace + "getlastmodified");
                      if (lastModifiedElement != null)
                      {
                        string dateValue = lastModifiedElement.Value;
                        if (!string.IsNullOrEmpty(dateValue))
                        {
                          // With the GMT suffix present, parsing would shift the time to local;
                          // cutting it off and then tagging the Unspecified result as UTC keeps
                          // the time as sent. A value without GMT that parses with an offset keeps
                          // the Kind the parser gives it.
                          int gmtIndex = dateValue.IndexOf("GMT", StringComparison.OrdinalIgnoreCase);
                          if (gmtIndex > 0)
                            dateValue = dateValue.Substring(0, gmtIndex);
                          string trimmedDate = dateValue.Trim();
                          DateTime modifiedDate = DateTime.MinValue;
                          if (DateTime.TryParse(trimmedDate, CultureInfo.InvariantCulture, DateTimeStyles.None, out modifiedDate))
                          {
                            if (modifiedDate.Kind == DateTimeKind.Unspecified)
                              modifiedDate = DateTime.SpecifyKind(modifiedDate, DateTimeKind.Utc);
                            metadata["modified_date"] = modifiedDate;
                          }
                        }
                      }
                      // Size stays 0 when getcontentlength is missing, and is reset to 0 when the
                      // value does not parse as an invariant integer.
                      long size = 0;
                      XElement contentLengthElement = element.Element(xnamespace + "getcontentlength");
                      if (contentLengthElement != null && !long.TryParse(contentLengthElement.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out size))
                        size = 0L;
                      XElement displayNameElement = element.Element(xnamespace + "displayname");
                      // The fallback name is the href's file name without extension, so
                      // /video/clip.mp4 gives clip. A displayname element overrides it even when
                      // that element is empty.
                      string name = Path.GetFileNameWithoutExtension(href);
                      if (displayNameElement != null)
                        name = displayNameElement.Value;
                      XElement contentTypeElement = element.Element(xnamespace + "getcontenttype");
                      string mimeType = "";
                      if (contentTypeElement != null)
                        mimeType = contentTypeElement.Value;
                      // Keyed by the unescaped href, so a repeated href replaces the earlier item.
                      fileList[href] = new FileItem()
                      {
                          MediaKind = type,
                          Name = name,
                          Path = href,
                          MimeType = mimeType,
                          Size = size,
                          Metadata = metadata
                      };
                    }
                  }
                }
              }
              // Called once with the whole map, which is empty if the folder has no children or
              // all of them were filtered out.
              if (succeeded != null)
                succeeded(fileList, type);
            }
            else if (failed != null)
              failed();
          }
        }
        catch (Exception ex)
        {
          if (failed != null)
            failed();
        }
      }), null);
    }

    /// <summary>
    /// Fetches a medium-size thumbnail for the file at url through FileAction and hands the bytes
    /// to succeeded as a MemoryStream.
    /// </summary>
    public void GetThumbnail(Uri url, Action<Stream> succeeded, Action<Stream> failed)
    {
      if ((object) url == null)
          throw new ArgumentNullException(nameof (url));
      this.FileAction(new Uri(string.Format(CultureInfo.CurrentCulture, "{0}://{1}:{2}{3}?thumbnail=medium", url.Scheme, url.Host, url.Port, url.PathAndQuery)), "GET", HttpStatusCode.OK, (size, inStream) =>
      {
        // The whole body is copied into memory in reads of up to 5 MiB before succeeded receives
        // the MemoryStream; this code passes that stream on and does not dispose it.
        byte[] buffer = new byte[BlockSize];
        MemoryStream memoryStream = new MemoryStream();
        while (true)
        {
          int count = inStream.Read(buffer, 0, buffer.Length);
          if (count > 0)
            memoryStream.Write(buffer, 0, count);
          else
            break;
        }
        if (succeeded != null)
          succeeded(memoryStream);
      }, () =>
      {
        // failed always receives null, never a partial stream.
        if (failed != null)
          failed(null);
      });
    }

    /// <summary>
    /// Downloads asynchronously through FileAction into a new file at path; progress is called
    /// after every read and must not be null.
    /// </summary>
    public void Download(
      Uri url,
      string path,
      Action<bool> succeeded,
      Action<bool> failed,
      Func<string, long, long, bool> progress)
    {
      if ((object) url == null)
          throw new ArgumentNullException(nameof (url));
      // Marks the host active before the request starts; the loop below refreshes the mark every
      // 10000 reads.
      this.UpdateLastAccess(url.Host);
      this.FileAction(url, "GET", HttpStatusCode.OK, (size, inStream) =>
      {
        bool cancelled = false;
        byte[] buffer = new byte[BlockSize];
        // CreateNew throws if the file already exists. FileAction catches that, so the caller gets
        // failed(true) and nothing is written.
        using (FileStream outstream = new FileStream(path, FileMode.CreateNew))
        {
          long totalRead = 0;
          int blockCount = 0;
          while (true)
          {
            int count = inStream.Read(buffer, 0, buffer.Length);
            if (count <= 0)
              break;
            ++blockCount;
            outstream.Write(buffer, 0, count);
            totalRead += count;
            // This counts reads, not bytes. With full 5 MiB reads that is about 48.8 GiB between
            // updates; shorter reads make the update come much sooner.
            if (blockCount % 10000 == 0)
              this.UpdateLastAccess(url.Host);
            // size is the response ContentLength, which is -1 when the server sends none.
            // Returning false stops the copy and leaves the partial file in place.
            if (!progress.Invoke(path, size, totalRead))
            {
              cancelled = true;
              break;
            }
          }
        }
        // The flag passed to succeeded means cancelled, so true here is a stop requested by
        // progress, not a failure; failed always receives true.
        if (succeeded != null)
          succeeded(cancelled);
      }, () =>
      {
        if (failed != null)
          failed(true);
      });
    }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2")]
        public void Download(Uri url, string path, Func<string, long, long, bool> progress)
    {
      // Blocking variant: there is no timer, so only the request's own Timeout applies. Errors are
      // logged and rethrown to the caller.
      HttpWebRequest httpWebRequest = (HttpWebRequest) WebRequest.Create(url);
      httpWebRequest.Proxy = null;
          httpWebRequest.Timeout = RequestTimeout;
          httpWebRequest.Method = "GET";
      httpWebRequest.UserAgent = "MediaHome";
      try
      {
        using (HttpWebResponse response = (HttpWebResponse) httpWebRequest.GetResponse())
        {
          if (response.StatusCode == HttpStatusCode.OK)
          {
            using (Stream responseStream = response.GetResponseStream())
            {
              byte[] buffer = new byte[BlockSize];
              // CreateNew throws if the file exists, and that exception propagates through the
              // rethrow below.
              using (FileStream outstream = new FileStream(path, FileMode.CreateNew))
              {
                long totalRead = 0;
                int blockCount = 0;
                while (true)
                {
                  int count = responseStream.Read(buffer, 0, buffer.Length);
                  if (count > 0)
                  {
                    ++blockCount;
                    outstream.Write(buffer, 0, count);
                    totalRead += count;
                    if (blockCount % 10000 == 0)
                      this.UpdateLastAccess(url.Host);
                    // A false from progress ends the copy silently: the caller sees a normal
                    // return and a partial file.
                    if (!progress.Invoke(path, response.ContentLength, totalRead))
                      break;
                  }
                  else
                    break;
                }
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        Console.WriteLine(ex.StackTrace);
        throw;
      }
    }

    /// <summary>
    /// Uploads the file at path with PUT. The body is written on the calling thread, which blocks
    /// until it is sent, and only the final response is awaited asynchronously.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "4")]
    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    public void Upload(
      Uri url,
      string path,
      DateTime modificationDate,
      Action<bool> succeeded,
      Action<bool> failed,
      Func<string, long, long, bool> progress)
    {
      if ((object) url == null)
          throw new ArgumentNullException(nameof (url));
      this.UpdateLastAccess(url.Host);
      bool cancelled = false;
      HttpWebRequest request = (HttpWebRequest) WebRequest.Create(url);
      request.Proxy = null;
          request.Timeout = RequestTimeout;
          request.KeepAlive = true;
          request.Method = "PUT";
      request.UserAgent = "MediaHome";
      FileInfo fileInfo = new FileInfo(path);
      // ContentLength is fixed from the file size before the stream opens, so the file must keep
      // that length during the upload.
      request.ContentLength = fileInfo.Length;
      try
      {
        Stream outStream = null;
        // The request stream is fetched asynchronously and then awaited by polling every 500 ms,
        // up to 40000 times (20000 s), which blocks this thread meanwhile.
        request.BeginGetRequestStream(new AsyncCallback(callback => outStream = request.EndGetRequestStream(callback)), null);
        for (int index = 0; outStream == null && index < 40000; ++index)
          System.Threading.Thread.Sleep(500);
        if (outStream == null && failed != null)
          failed(true);
        using (outStream)
        {
          byte[] buffer = new byte[BlockSize];
          using (FileStream fileStream = fileInfo.OpenRead())
          {
            long totalSent = 0;
            int blockCount = 0;
            while (true)
            {
              int count = fileStream.Read(buffer, 0, buffer.Length);
              if (count <= 0)
                break;
              ++blockCount;
              outStream.Write(buffer, 0, count);
              totalSent += count;
              if (blockCount % 10000 == 0)
                this.UpdateLastAccess(url.Host);
              // Unlike in Download, progress is optional here; a false return marks the upload
              // cancelled and stops sending.
              if (progress != null && !progress.Invoke(path, fileInfo.Length, totalSent))
              {
                cancelled = true;
                break;
              }
            }
            outStream.Flush();
          }
        }
      }
      catch (Exception ex)
      {
        // An exception after a cancel is ignored and treated as a cancel; otherwise failed runs
        // and no response is read.
        if (!cancelled)
        {
          if (failed != null)
            failed(true);
          return;
        }
      }
      // On cancel, succeeded(true) runs at once and the server's response is never requested.
      if (cancelled)
      {
        if (succeeded != null)
          succeeded(cancelled);
      }
      else
      {
        DispatcherTimer timer = new DispatcherTimer();
        timer.Interval = TimeSpan.FromMilliseconds(RequestTimeout);
        timer.Tick += (sender, e) => request.Abort();
        timer.Start();
        request.BeginGetResponse(new AsyncCallback(asyncResult =>
        {
          timer.Stop();
          try
          {
            using (HttpWebResponse response = (HttpWebResponse) request.EndGetResponse(asyncResult))
            {
              // Only 201 Created counts as success; an overwrite answered with another success
              // code, such as 204, goes to failed.
              if (response.StatusCode == HttpStatusCode.Created)
              {
                // DateTime.MinValue means there is no time to set; any other value makes a
                // PROPPATCH stamp the uploaded file's modification time.
                if (modificationDate != DateTime.MinValue)
                {
                  try
                  {
                    XNamespace davNamespace = "DAV:";
                    XNamespace microsoftNamespace = "urn:schemas-microsoft-com:";
                    // The RFC1123 pattern prints the value as it is, with a literal GMT suffix,
                    // and does no UTC conversion, so the time sent depends on the Kind of
                    // modificationDate.
                    XDocument patch = new XDocument(new XDeclaration("1.0", "utf-8", "yes"), new XElement(davNamespace + "propertyupdate", new XAttribute(XNamespace.Xmlns + "D", davNamespace), new XAttribute(XNamespace.Xmlns + "Z", microsoftNamespace), new XElement(davNamespace + "set", new XElement(davNamespace + "prop", new XElement(microsoftNamespace + "Win32LastModifiedTime", modificationDate.ToString(CultureInfo.CurrentCulture.DateTimeFormat.RFC1123Pattern, CultureInfo.InvariantCulture))))));
                    HttpWebRequest httpWebRequest = (HttpWebRequest) WebRequest.Create(url);
                    httpWebRequest.Proxy = null;
                          httpWebRequest.Timeout = RequestTimeout;
                          httpWebRequest.Method = "PROPPATCH";
                    httpWebRequest.UserAgent = "MediaHome";
                    Stream requestStream = httpWebRequest.GetRequestStream();
                    patch.Save(requestStream);
                    requestStream.Flush();
                    // The PROPPATCH response status is not acted on; an error here is only logged,
                    // and the upload still reports success.
                    using (HttpWebResponse patchResponse = (HttpWebResponse) httpWebRequest.GetResponse())
                    {
                      HttpStatusCode statusCode = patchResponse.StatusCode;
                    }
                  }
                  catch (Exception ex)
                  {
                    Console.WriteLine(ex.StackTrace);
                  }
                }
                if (succeeded != null)
                  succeeded(cancelled);
              }
              else if (failed != null)
                failed(true);
            }
          }
          catch (Exception ex)
          {
            Console.WriteLine(ex.StackTrace);
            if (failed != null)
              failed(true);
          }
        }), null);
      }
    }

    public void Delete(Uri url, Action succeeded, Action failed)
    {
      if ((object) url == null)
          throw new ArgumentNullException(nameof (url));
      // Only 204 No Content counts; a server that answers 200 to DELETE ends in failed.
      this.FileAction(url, "DELETE", HttpStatusCode.NoContent, (size, stream) =>
      {
        if (succeeded != null)
          succeeded();
      }, failed);
    }

    /// <summary>
    /// Shared request path for the GET and DELETE calls. It sends method to url with the abort
    /// timer, accepts only okCode, and hands ContentLength and the response stream to succeeded.
    /// The stream is disposed as soon as succeeded returns, so the callback must consume it
    /// synchronously. Exceptions thrown by succeeded are caught and reported through failed.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    private void FileAction(
      Uri url,
      string method,
      HttpStatusCode okCode,
      Action<long, Stream> succeeded,
      Action failed)
    {
      HttpWebRequest request = (HttpWebRequest) WebRequest.Create(url);
      request.Proxy = null;
          request.Timeout = RequestTimeout;
          request.Method = method;
      request.UserAgent = "MediaHome";
      DispatcherTimer timer = new DispatcherTimer();
      timer.Interval = TimeSpan.FromMilliseconds(RequestTimeout);
      timer.Tick += (sender, e) => request.Abort();
      timer.Start();
      request.BeginGetResponse(new AsyncCallback(asyncResult =>
      {
        timer.Stop();
        try
        {
          using (HttpWebResponse response = (HttpWebResponse) request.EndGetResponse(asyncResult))
          {
            if (response.StatusCode == okCode)
            {
              if (succeeded != null)
              {
                using (Stream responseStream = response.GetResponseStream())
                  succeeded(response.ContentLength, responseStream);
              }
            }
            else if (failed != null)
              failed();
          }
        }
        catch (Exception ex)
        {
          Console.WriteLine(ex.StackTrace);
          if (failed != null)
            failed();
        }
      }), null);
    }

    /// <summary>
    /// Stores local time from DateTime.Now. The lock guards the shared static map when transfers on
    /// different threads update it at once.
    /// </summary>
    private void UpdateLastAccess(string host)
    {
      lock (WifiTransferDeviceService.LastAccessTime)
        WifiTransferDeviceService.LastAccessTime[host] = DateTime.Now;
    }
  }
}
