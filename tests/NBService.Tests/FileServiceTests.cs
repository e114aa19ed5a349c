/*
 * Starts a FileTransferService on a free loopback port with a temporary target folder and drives
 * it over HTTP through HttpClient. The tests cover service_info, connection_state reports updating
 * the shared WifiStatus singleton, and the busy answer while IsPCMovingBackup is set. They also
 * cover 404 on unknown routes and a chunked upload whose commit must not replace an existing file.
 * On Windows only, they cover the device list and a file download that refuses a path leading out
 * of the device folder. WifiStatus.Instance is process-wide, so its busy flag is cleared before
 * each test and after the busy test.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using NBWcfRestLib;
using NBWcfRestLib.Files;
using NBWcfRestLib.WifiControl;
using Xunit;

namespace NBService.Tests
{
    /// <summary>
    /// The file service for phones, answering on loopback on a free port.
    /// </summary>
    public class FileServiceTests : IDisposable
    {
        private readonly FileTransferService service;
        private readonly HttpClient client;
        private readonly string targetPath;

        public FileServiceTests()
        {
            // xUnit creates a new instance for each test, so each test gets its own port, folder
            // and service.
            int port = FreePort();
            targetPath = Path.Combine(Path.GetTempPath(), "nbservice-tests-" + Guid.NewGuid().ToString("N"));
            // The target path is set on the type before the service starts, so uploads and device
            // folders land in this test's folder.
            FileTransferService.SetTargetPath(targetPath);
            // Cleared here so a flag left set on the shared singleton does not make the service
            // answer busy.
            WifiStatus.Instance.IsPCMovingBackup = false;
            service = new FileTransferService(port);
            service.Start();
            client = new HttpClient() { BaseAddress = new Uri("http://localhost:" + port + "/") };
        }

        public void Dispose()
        {
            client.Dispose();
            service.Close();
            // Removes the folder together with everything the service or the test wrote into it.
            Directory.Delete(targetPath, true);
        }

        /// <summary>
        /// Binds to port 0 so the system picks a free port, then releases it for the service to
        /// take.
        /// </summary>
        private static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private HttpResponseMessage Post(string path, string json)
        {
            // Blocks on Result, so each request has finished before the test goes on.
            return client.PostAsync(path, new StringContent(json, Encoding.UTF8, "application/json")).Result;
        }

        [Fact]
        public void AnswersServiceInfoAndPublishesItsLoopbackAddress()
        {
            HttpResponseMessage response = client.GetAsync("service_info").Result;
            string body = response.Content.ReadAsStringAsync().Result;

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            // 4194304 is 4 × 1024 × 1024, a 4 MiB chunk limit.
            Assert.Contains("\"max_chunk_size\":4194304", body);
            Assert.Contains("\"service_post_supported\":true", body);
            // The published connection info must list the loopback address, and its JSON form must
            // carry the same port as the object.
            Assert.Contains("127.0.0.1", service.ConnectionInfo.Addresses);
            Assert.Contains("\"ServicePort\":" + service.ConnectionInfo.ServicePort, service.ConnectionInfoJson);
        }

        [Fact]
        public void PhoneStateReportReachesTheWifiStatusAndUnknownStateIsRefused()
        {
            // The state is sent by name here; the refused request below sends a number instead.
            HttpResponseMessage response = Post("connection_state", "{\"device_name\":\"phone-1\",\"device_model\":\"model-a\",\"device_state\":\"StateIsBackingUp\"}");

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Contains("\"device_name\":\"phone-1\"", response.Content.ReadAsStringAsync().Result);
            // The shared singleton keys each state by device name and model.
            Assert.Equal(WifiDeviceState.StateIsBackingUp, WifiStatus.Instance.GetDeviceState("phone-1", "model-a"));

            // A second report for the same device replaces its state.
            Post("connection_state", "{\"device_name\":\"phone-1\",\"device_model\":\"model-a\",\"device_state\":\"StateIsDisconnected\"}");
            Assert.Equal(WifiDeviceState.StateIsDisconnected, WifiStatus.Instance.GetDeviceState("phone-1", "model-a"));

            // StateIsMonitoring is not a state a phone may report.
            Assert.Equal(HttpStatusCode.BadRequest, Post("connection_state", "{\"device_name\":\"phone-2\",\"device_model\":\"model-a\",\"device_state\":2}").StatusCode);
        }

        [Fact]
        public void ServiceIsBusyWhileThePcMovesBackupsAndUnknownRoutesAreNotFound()
        {
            // The busy flag is set outside the try, and the finally restores it even when an
            // assertion inside fails.
            WifiStatus.Instance.IsPCMovingBackup = true;
            try
            {
                Assert.Equal(HttpStatusCode.ServiceUnavailable, client.GetAsync("devices").Result.StatusCode);
                // Service info answers even while busy.
                Assert.Equal(HttpStatusCode.OK, client.GetAsync("service_info").Result.StatusCode);
            }
            finally
            {
                WifiStatus.Instance.IsPCMovingBackup = false;
            }

            // Checked after the flag is cleared, so the 404 comes from routing and not from the
            // busy answer.
            Assert.Equal(HttpStatusCode.NotFound, client.GetAsync("no_such_endpoint").Result.StatusCode);
        }

        [Fact]
        public void CommitOfAChunkedUploadOntoAnExistingFileFailsAndKeepsThatFile()
        {
            Directory.CreateDirectory(Path.Combine(targetPath, "phone-1", "DCIM"));
            string existing = Path.Combine(targetPath, "phone-1", "DCIM", "a.txt");
            File.WriteAllText(existing, "content of a");

            // An empty upload_id at offset 0 starts a new upload, and the response returns its id.
            HttpResponseMessage upload = client.PostAsync("chunked_upload?upload_id=&offset=0", new ByteArrayContent(Encoding.UTF8.GetBytes("new content"))).Result;
            Assert.Equal(HttpStatusCode.OK, upload.StatusCode);
            // The id is taken from the JSON body with a regex that accepts only lowercase hex
            // digits.
            string uploadId = System.Text.RegularExpressions.Regex.Match(upload.Content.ReadAsStringAsync().Result, "\"upload_id\":\"([0-9a-f]+)\"").Groups[1].Value;

            // The commit names phone-1/DCIM/a.txt, which is the file created above.
            HttpResponseMessage commit = Post("commit_chunked_upload", "{\"device_name\":\"phone-1\",\"path\":\"DCIM/a.txt\",\"upload_id\":\"" + uploadId + "\"}");

            // The service answers 500, and the file that was already there keeps its original
            // content.
            Assert.Equal(HttpStatusCode.InternalServerError, commit.StatusCode);
            Assert.Equal("content of a", File.ReadAllText(existing));
        }

        /// <summary>
        /// The file operations go through AlphaFS, which calls the Win32 API: Windows only.
        /// </summary>
        [WindowsFact]
        public void ListsDevicesAndDownloadsAFileButNothingOutsideTheDeviceFolder()
        {
            Directory.CreateDirectory(Path.Combine(targetPath, "phone-1", "DCIM"));
            File.WriteAllText(Path.Combine(targetPath, "phone-1", "DCIM", "a.txt"), "content of a");
            // secret.txt sits in the target folder but outside any device folder.
            File.WriteAllText(Path.Combine(targetPath, "secret.txt"), "secret");

            string devices = client.GetAsync("devices").Result.Content.ReadAsStringAsync().Result;
            Assert.Contains("\"Name\":\"phone-1\"", devices);

            HttpResponseMessage download = client.GetAsync("files/phone-1/DCIM/a.txt").Result;
            Assert.Equal(HttpStatusCode.OK, download.StatusCode);
            Assert.Equal("content of a", download.Content.ReadAsStringAsync().Result);

            Assert.Equal(HttpStatusCode.NotFound, client.GetAsync("files/phone-1/DCIM/b.txt").Result.StatusCode);
            // %2E%2E%5C percent-decodes to ..\, a step out of phone-1 toward secret.txt, which the
            // service refuses with 400.
            Assert.Equal(HttpStatusCode.BadRequest, client.GetAsync("files/phone-1/%2E%2E%5Csecret.txt").Result.StatusCode);
        }
    }

    /// <summary>
    /// A fact that xUnit reports as skipped with "Needs Windows" whenever the OS platform is not
    /// Win32NT.
    /// </summary>
    public sealed class WindowsFactAttribute : FactAttribute
    {
        public WindowsFactAttribute()
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                Skip = "Needs Windows";
            }
        }
    }
}
