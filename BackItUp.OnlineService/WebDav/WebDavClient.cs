using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;

namespace BackItUp.OnlineService.WebDav
{
    /// <summary>
    /// A client of one WebDAV server: it asks for the properties of the account's folder
    /// (PROPFIND) with the account's credentials.
    /// </summary>
    public class WebDavClient
    {
        private const string DavNamespace = "DAV:";

        private readonly CancellationTokenSource disposal = new CancellationTokenSource();

        public WebDavClient(WebDavClientParams clientParams)
        {
            ClientParams = clientParams;
        }

        public WebDavClientParams ClientParams { get; private set; }

        /// <summary>
        /// Whether the server lets the account read its folder: a PROPFIND of the folder that the
        /// server answers with a multi-status. False when the server refuses (wrong user or
        /// password, no such folder); a failed connection throws.
        /// </summary>
        public async Task<bool> ConnectAsync(CancellationTokenSource cancellation)
        {
            string body = "<?xml version=\"1.0\" encoding=\"utf-8\"?><propfind xmlns=\"DAV:\"><prop><resourcetype/></prop></propfind>";
            return await PropFindAsync(body, cancellation).ConfigureAwait(false) != null;
        }

        /// <summary>The used and available bytes of the account's folder; null when the server refuses.</summary>
        public async Task<WebDavQuota> GetQuotaAsync(CancellationTokenSource cancellation)
        {
            string body = "<?xml version=\"1.0\" encoding=\"utf-8\"?><propfind xmlns=\"DAV:\"><prop><quota-available-bytes/><quota-used-bytes/></prop></propfind>";
            XmlDocument answer = await PropFindAsync(body, cancellation).ConfigureAwait(false);
            if (answer == null)
                return null;
            return new WebDavQuota
            {
                UsedBytes = ReadLong(answer, "quota-used-bytes"),
                AvailableBytes = ReadLong(answer, "quota-available-bytes")
            };
        }

        /// <summary>Ends the requests under way.</summary>
        public void Cancel()
        {
            disposal.Cancel();
        }

        private static long ReadLong(XmlDocument document, string name)
        {
            XmlNodeList nodes = document.GetElementsByTagName(name, DavNamespace);
            long value;
            if (nodes.Count > 0 && long.TryParse(nodes[0].InnerText.Trim(), out value))
                return value;
            return -1;
        }

        /// <summary>The multi-status answer to a PROPFIND (depth 0) of the account's folder; null when the server refuses.</summary>
        private async Task<XmlDocument> PropFindAsync(string body, CancellationTokenSource cancellation)
        {
            var folder = new Uri(ClientParams.BaseAddress, string.IsNullOrEmpty(ClientParams.RootDirectory) ? "/" : ClientParams.RootDirectory);
            var request = (HttpWebRequest)WebRequest.Create(folder);
            request.Method = "PROPFIND";
            request.Headers.Add("Depth", "0");
            request.ContentType = "application/xml; charset=utf-8";
            request.Credentials = ClientParams.Credentials;
            request.PreAuthenticate = true;
            if (ClientParams.Timeout > 0)
                request.Timeout = ClientParams.Timeout;
            byte[] content = Encoding.UTF8.GetBytes(body);
            request.ContentLength = content.Length;

            CancellationToken token = cancellation == null ? CancellationToken.None : cancellation.Token;
            using (token.Register(request.Abort))
            using (disposal.Token.Register(request.Abort))
            {
                try
                {
                    using (Stream stream = await request.GetRequestStreamAsync().ConfigureAwait(false))
                        stream.Write(content, 0, content.Length);
                    using (var response = (HttpWebResponse)await request.GetResponseAsync().ConfigureAwait(false))
                    {
                        if ((int)response.StatusCode != 207)
                            return null;
                        var document = new XmlDocument();
                        using (Stream stream = response.GetResponseStream())
                            document.Load(stream);
                        return document;
                    }
                }
                catch (WebException ex)
                {
                    if (ex.Status == WebExceptionStatus.ProtocolError)
                        return null;
                    token.ThrowIfCancellationRequested();
                    throw;
                }
            }
        }
    }
}
