/*
 * Drives the phone service clients against a PhonePeer. The tests check both what the clients
 * decode from its XML answers and what requests they send. xUnit builds a new instance per test,
 * so each test gets its own peer on a fresh port, stopped in Dispose. Tests going through
 * FileServiceWrapper also answer DiverseService/alive with an empty 200 beside their file routes.
 */
using System;
using System.Linq;
using System.Text;
using DesktopClientLib.Services;
using DesktopClientLib.ServiceHttpClient;
using Xunit;

namespace DesktopClientLib.Tests
{
    public class PhoneProtocolTests : IDisposable
    {
        private readonly PhonePeer peer = new PhonePeer();

        public void Dispose()
        {
            peer.Dispose();
        }

        /// <summary>
        /// Wraps inner elements in a root element in the PhonePeer.Xsd namespace, the form every
        /// answer of the peer takes.
        /// </summary>
        private static string Xml(string root, string inner)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><" + root + " xmlns=\"" + PhonePeer.Xsd + "\">" + inner + "</" + root + ">";
        }

        [Fact]
        public void DeviceIdentityAndStatusAreDecodedFromThePhone()
        {
            peer.OnXml("DiverseService/getRootDeviceInfo", Xml("RootDeviceInfo",
                "<uuid>u-1</uuid><friendlyName>Pixel</friendlyName><manufacturer>Google</manufacturer><brand>google</brand><product>sailfish</product>"));
            peer.OnXml("PlatformService/getPlatformInfo", Xml("PSPlatformInfo", "<androidosBuildVERSIONRELEASE>9</androidosBuildVERSIONRELEASE>"));
            peer.OnXml("DiverseService/keepAliveEx", Xml("DeviceStatus", "<uuid>u-1</uuid><sdCardMounted>true</sdCardMounted>"));
            ServiceClient client = new ServiceClient("127.0.0.1", peer.Port);

            RootDeviceInfo info = DiverseService.getRootDeviceInfo(client, null);
            PSPlatformInfo platform = PlatformService.getPlatformInfo(client, null);
            DeviceStatus status = DiverseService.keepAliveEx(client, null);

            Assert.Equal("u-1", info.uuid);
            Assert.Equal("Pixel", info.friendlyName);
            Assert.Equal("Google", info.manufacturer);
            Assert.Equal("sailfish", info.product);
            Assert.Equal("9", platform.androidosBuildVERSIONRELEASE);
            Assert.True(status.sdCardMounted);
            // After these answered calls the client has recorded an activity time above zero for
            // the peer's base URL.
            Assert.True(ServiceClient.GetLastActiveTime(client.GetBaseUrl()) > 0);
        }

        [Fact]
        public void BrowseListsFoldersAndFilesOfAFolder()
        {
            peer.On("DiverseService/alive", r => Tuple.Create(200, ""));
            peer.OnXml("FileService/getFileInfo", Xml("File", "<name>DCIM</name><attributes><isDirectory>true</isDirectory></attributes>"));
            // The listing holds the folder itself, then its entries as files elements: a subfolder
            // and a 1234-byte file changed 86400000 ms, one day, after the epoch.
            peer.OnXml("FileService/browseByPath", Xml("File",
                "<name>DCIM</name><attributes><isDirectory>true</isDirectory></attributes>" +
                "<files><name>Camera</name><attributes><isDirectory>true</isDirectory></attributes></files>" +
                "<files><name>a.jpg</name><attributes><length>1234</length><lastModified>86400000</lastModified></attributes></files>"));
            FileServiceWrapper wrapper = new FileServiceWrapper();

            IFileObjectList children;
            wrapper.Browse(peer.BaseUrl, "/sdcard/DCIM", out children);

            Assert.True(children.MoveNext());
            IFileObject folder = children.CurrentFileObject;
            Assert.True(folder.IsDirectory);
            // Child paths join the browsed path and the entry name; a folder with no length
            // reports size 0.
            Assert.Equal("/sdcard/DCIM/Camera", folder.Path);
            Assert.Equal(0, folder.Size);
            Assert.True(children.MoveNext());
            IFileObject file = children.CurrentFileObject;
            Assert.False(file.IsDirectory);
            Assert.Equal("/sdcard/DCIM/a.jpg", file.Path);
            Assert.Equal(1234, file.Size);
            // The time is compared as local ticks, so the check holds in any time zone.
            Assert.Equal(new DateTime(1970, 1, 2, 0, 0, 0, DateTimeKind.Utc).ToLocalTime().Ticks, file.ModifiedTime);
            Assert.False(children.MoveNext());
            // The path travels URL-encoded in the query string, slashes as %2F.
            Assert.Contains(peer.Requests, r => r.Path == "FileService/browseByPath" && r.Query.Contains("path=%2Fsdcard%2FDCIM"));
        }

        [Fact]
        public void BrowseOfAFileGivesNoChildrenAndNeverAsksForAListing()
        {
            peer.On("DiverseService/alive", r => Tuple.Create(200, ""));
            peer.OnXml("FileService/getFileInfo", Xml("File", "<name>a.txt</name><attributes><isDirectory>false</isDirectory></attributes>"));
            FileServiceWrapper wrapper = new FileServiceWrapper();

            IFileObjectList children;
            wrapper.Browse(peer.BaseUrl, "/sdcard/a.txt", out children);

            // getFileInfo says the path is no directory, so Browse returns an empty list without
            // requesting browseByPath.
            Assert.False(children.MoveNext());
            Assert.DoesNotContain(peer.Requests, r => r.Path == "FileService/browseByPath");
        }

        [Fact]
        public void AFailedStatusIsAServiceClientErrorAndAMissingFileIsFalse()
        {
            peer.On("DiverseService/alive", r => Tuple.Create(200, ""));
            peer.On("FileService/getFileAttibutes", r => Tuple.Create(404, "not found"));
            ServiceClient client = new ServiceClient(new Uri(peer.BaseUrl));

            // A 404 surfaces as ServiceClientException from the raw service call, while the
            // wrapper turns the same answer into false with a null result.
            Assert.Throws<ServiceClientException>(() => FileService.getFileAttibutes(client, "/nope", null));

            FileServiceWrapper wrapper = new FileServiceWrapper();
            IFileObject info;
            Assert.False(wrapper.IsFileExist(peer.BaseUrl, "/nope", out info));
            Assert.Null(info);
        }

        [Fact]
        public void AnExistingFileIsNamedAfterTheLastSlash()
        {
            peer.On("DiverseService/alive", r => Tuple.Create(200, ""));
            peer.OnXml("FileService/getFileAttibutes", Xml("FileAttributes", "<isExists>true</isExists><isDirectory>false</isDirectory><length>7</length><lastModified>0</lastModified>"));
            FileServiceWrapper wrapper = new FileServiceWrapper();

            IFileObject info;
            // The name is the part of the requested path after its last slash, here notes.txt.
            Assert.True(wrapper.GetFileInfo(peer.BaseUrl, "/sdcard/notes.txt", out info));

            Assert.Equal("notes.txt", info.Name);
            Assert.Equal(7, info.Size);
        }

        [Fact]
        public void SdCardSizeIsBlocksTimesBlockSizeWithoutOverflow()
        {
            peer.On("DiverseService/alive", r => Tuple.Create(200, ""));
            peer.OnXml("FileService/getEnvironmentInfo", Xml("EnvironmentInfo", "<externalStorageDirectory>/sdcard</externalStorageDirectory><storageState>mounted</storageState>"));
            peer.OnXml("FileService/getFSStats", Xml("FSStats", "<blockCount>30000000</blockCount><blockSize>4096</blockSize><freeBlocks>1000</freeBlocks>"));
            FileServiceWrapper wrapper = new FileServiceWrapper();

            IAndroidSDCard card;
            wrapper.GetSDCardInfo(peer.BaseUrl, out card);

            Assert.Equal("/sdcard", card.MountPoint);
            Assert.Equal("mounted", card.State);
            // 30000000 blocks times 4096 bytes is 122880000000, past the int range, so the product
            // must be formed in 64 bits; 1000 free blocks give 4096000.
            Assert.Equal(122880000000UL, card.AvailableSpace);
            Assert.Equal(4096000UL, card.FreeSpace);
        }

        [Fact]
        public void TwoBodiesGoAsOneMultipartPostWithTheDeclaredLength()
        {
            peer.On("SerializerTestService/testComplexInputParams", r => Tuple.Create(200, "ok"));
            ServiceClient client = new ServiceClient("127.0.0.1", peer.Port);

            // Two complex arguments make the call a multipart POST, each body a text/xml part
            // named after its parameter.
            string answer = SerializerTestService.testComplexInputParams(client, new PSTSAlice(), new complextype(), null);

            Assert.Equal("ok", answer);
            PhonePeer.Received r = peer.Requests.Single();
            Assert.Equal("POST", r.Method);
            Assert.StartsWith("multipart/form-data; boundary=", r.ContentType);
            string boundary = r.ContentType.Substring("multipart/form-data; boundary=".Length);
            string body = Encoding.UTF8.GetString(r.Body);
            // The declared Content-Length must match the bytes sent, since the peer reads only
            // that many.
            Assert.Equal(r.ContentLength, r.Body.Length);
            // The body opens with a CRLF before the first boundary and ends on the closing
            // boundary, with no CRLF after it.
            Assert.StartsWith("\r\n--" + boundary + "\r\nContent-Disposition: form-data; name=\"alice\"\r\nContent-Type: text/xml\r\n\r\n", body);
            Assert.Contains("<PSTSAlice", body);
            Assert.Contains("name=\"complexType\"", body);
            Assert.EndsWith("\r\n--" + boundary + "--", body);
        }

        [Fact]
        public void OneBodyGoesRawUnderItsOwnType()
        {
            peer.On("DiverseService/setWallpaper", r => Tuple.Create(200, ""));
            ServiceClient client = new ServiceClient("127.0.0.1", peer.Port);

            // A single stream argument is sent as the raw request body, with no multipart wrapper.
            DiverseService.setWallpaper(client, new System.IO.MemoryStream(new byte[] { 1, 2, 3 }), null);

            PhonePeer.Received r = peer.Requests.Single();
            Assert.Equal("application/octet-stream", r.ContentType);
            Assert.Equal(new byte[] { 1, 2, 3 }, r.Body);
        }
    }
}
