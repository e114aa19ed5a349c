/*
 * Starts an HttpListener on a free loopback port that writes a fixed body for /DCIM/a.jpg and
 * answers 404 for every other path. It then checks that WifiTransferDeviceService.Download throws
 * WebException for a missing file and leaves no target behind. It also checks that Download throws
 * IOException when the target already exists and leaves that file's content as it was. Each
 * instance gets its own temporary folder, which Dispose deletes.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Elnolin.Sdk.Helper;
using Xunit;

namespace MediaHub.Sdk.Tests
{
    /// <summary>
    /// A file downloaded from a phone's transfer service, here a WebDAV endpoint on loopback.
    /// </summary>
    public sealed class WifiTransferDeviceServiceTests : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string root;
        private readonly string folder = Path.Combine(Path.GetTempPath(), "WifiTransferDeviceServiceTests_" + Guid.NewGuid().ToString("N"));

        public WifiTransferDeviceServiceTests()
        {
            // Binding to port 0 lets the system choose a free port, which is read and released so
            // the HttpListener prefix can name it explicitly.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            root = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(root);
            listener.Start();
            // Only one request is awaited at a time; Answer calls BeginGetContext again before
            // handling each request, so later requests are still served.
            listener.BeginGetContext(Answer, null);
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            listener.Close();
            Directory.Delete(folder, true);
        }

        /// <summary>The phone holds only /DCIM/a.jpg.</summary>
        private void Answer(IAsyncResult result)
        {
            HttpListenerContext context;
            // Once Dispose has closed the listener, EndGetContext throws, and returning here ends
            // the chain of BeginGetContext calls.
            try
            {
                context = listener.EndGetContext(result);
                listener.BeginGetContext(Answer, null);
            }
            catch (Exception)
            {
                return;
            }

            if (context.Request.Url.AbsolutePath == "/DCIM/a.jpg")
            {
                var body = Encoding.UTF8.GetBytes("photo of the phone");
                context.Response.OutputStream.Write(body, 0, body.Length);
            }
            else
            {
                // No body is written for the 404, so the only signal Download gets is the failing
                // status.
                context.Response.StatusCode = 404;
            }
            context.Response.Close();
        }

        [Fact]
        public void Download_OfAMissingFileOrOntoAnExistingFile_Throws()
        {
            string target = Path.Combine(folder, "a.jpg");
            var service = new WifiTransferDeviceService();

            // The progress callback ignores its arguments and returns true in both calls.
            Assert.Throws<WebException>(() => service.Download(new Uri(root + "DCIM/missing.jpg"), target, (path, size, done) => true));
            // The failed download must leave no partial file at the target.
            Assert.False(File.Exists(target));

            File.WriteAllText(target, "photo of the computer");
            // This path would be answered with 200, so the IOException can only come from the
            // target that already exists, and its content must stay unchanged.
            Assert.Throws<IOException>(() => service.Download(new Uri(root + "DCIM/a.jpg"), target, (path, size, done) => true));
            Assert.Equal("photo of the computer", File.ReadAllText(target));
        }
    }
}
