// Stand-in for a UPnP media renderer (a TV or a streaming receiver). It answers SSDP searches (M-SEARCH) on a UDP
// port of 127.0.0.1 for its device type, its services, upnp:rootdevice and ssdp:all; its HTTP server gives the device
// description and takes SOAP actions: AVTransport SetAVTransportURI, Play, Pause, Stop, Seek (REL_TIME), SetPlayMode,
// GetTransportInfo, GetPositionInfo; ConnectionManager GetProtocolInfo (the kinds it takes). Nothing is decoded or
// shown: Play reads the whole media from its address (TRANSITIONING, then PLAYING, or STOPPED with ERROR_OCCURRED when
// it can't be read), the position runs with the clock while playing, and the duration is unknown (0).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace MediaRenderer
{
    public sealed class RendererServer : IDisposable
    {
        public const string DeviceType = "urn:schemas-upnp-org:device:MediaRenderer:1";
        public const string AVTransport = "urn:schemas-upnp-org:service:AVTransport:1";
        public const string ConnectionManager = "urn:schemas-upnp-org:service:ConnectionManager:1";
        private const string SinkProtocolInfo = "http-get:*:image/jpeg:*,http-get:*:image/png:*,http-get:*:video/mp4:*,http-get:*:video/x-matroska:*,http-get:*:audio/mpeg:*";
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";

        private readonly object guard = new object();
        private readonly UdpClient ssdp;
        private readonly HttpListener http = new HttpListener();
        private readonly string udn = "uuid:" + Guid.NewGuid().ToString();
        private readonly Stopwatch clock = new Stopwatch();
        private TimeSpan position;
        private bool failed;

        public RendererServer(int ssdpPort, string name)
        {
            Name = name;
            ssdp = new UdpClient(new IPEndPoint(IPAddress.Loopback, ssdpPort));
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int httpPort = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            DescriptionAddress = "http://127.0.0.1:" + httpPort + "/description.xml";
            http.Prefixes.Add("http://127.0.0.1:" + httpPort + "/");
            http.Start();
            TransportState = "NO_MEDIA_PRESENT";
            new Thread(AnswerSearches) { IsBackground = true, Name = "Renderer SSDP" }.Start();
            new Thread(ServeHttp) { IsBackground = true, Name = "Renderer HTTP" }.Start();
        }

        public string Name { get; private set; }

        public string DescriptionAddress { get; private set; }

        public string TransportState { get; private set; }

        public string CurrentUri { get; private set; }

        /// <summary>The media read at the last Play.</summary>
        public byte[] Received { get; private set; }

        public string PlayMode { get; private set; }

        public void Dispose()
        {
            ssdp.Close();
            http.Close();
        }

        /// <summary>
        /// Only searches are answered here. A UPnP device also multicasts ssdp:alive and
        /// ssdp:byebye notifications, but this server announces nothing, so it is found only by an
        /// M-SEARCH sent to its loopback port.
        /// </summary>
        private void AnswerSearches()
        {
            var targets = new[] { "ssdp:all", "upnp:rootdevice", DeviceType, AVTransport, ConnectionManager };
            while (true)
            {
                IPEndPoint from = null;
                string request;
                try
                {
                    request = Encoding.ASCII.GetString(ssdp.Receive(ref from));
                }
                catch (Exception)
                {
                    return;
                }

                string st = request.Split(new[] { "\r\n" }, StringSplitOptions.None)
                    .Where(line => line.StartsWith("ST:", StringComparison.OrdinalIgnoreCase))
                    .Select(line => line.Substring(3).Trim()).FirstOrDefault();
                if (!request.StartsWith("M-SEARCH", StringComparison.Ordinal) || !targets.Contains(st))
                {
                    continue;
                }

                // A UPnP device answers ssdp:all with one message per target, each carrying that
                // target as ST, and gives the bare UDN as USN for its uuid target. Here every
                // accepted search gets a single answer that echoes the requested ST and joins UDN
                // and ST in the USN. A search for the device's own uuid gets no answer, since that
                // uuid is not in targets.
                string answer = "HTTP/1.1 200 OK\r\nCACHE-CONTROL: max-age=1800\r\nEXT:\r\nLOCATION: " + DescriptionAddress +
                    "\r\nST: " + st + "\r\nUSN: " + udn + "::" + st + "\r\n\r\n";
                var bytes = Encoding.ASCII.GetBytes(answer);
                ssdp.Send(bytes, bytes.Length, from);
            }
        }

        private void ServeHttp()
        {
            while (http.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = http.GetContext();
                }
                catch (Exception)
                {
                    return;
                }

                var response = context.Response;
                string path = context.Request.Url.AbsolutePath;
                int status = 200;
                XElement answer;
                if (path == "/description.xml")
                {
                    answer = Description();
                }
                else
                {
                    // Only the description is served. Every other path, including the SCPDURL and
                    // eventSubURL that the description advertises, is read as a SOAP action. A
                    // UPnP device must serve its service descriptions and accept event SUBSCRIBE
                    // requests, but here such a request has no SOAP body to load and gets a fault
                    // with status 500.
                    try
                    {
                        answer = Control(path, XDocument.Load(context.Request.InputStream));
                    }
                    catch (Exception e)
                    {
                        status = 500;
                        answer = Fault(e is UPnPError ? ((UPnPError)e).Code : 402, e.Message);
                    }
                }

                var bytes = Encoding.UTF8.GetBytes(answer.ToString(SaveOptions.DisableFormatting));
                response.StatusCode = status;
                response.ContentType = "text/xml; charset=\"utf-8\"";
                response.ContentLength64 = bytes.Length;
                response.OutputStream.Write(bytes, 0, bytes.Length);
                response.Close();
            }
        }

        private XElement Description()
        {
            XNamespace d = "urn:schemas-upnp-org:device-1-0";
            Func<string, string, XElement> service = (type, control) => new XElement(d + "service",
                new XElement(d + "serviceType", type), new XElement(d + "serviceId", type.Replace(":service:", ":serviceId:")),
                new XElement(d + "controlURL", control), new XElement(d + "eventSubURL", control + "/event"), new XElement(d + "SCPDURL", control + ".xml"));
            return new XElement(d + "root",
                new XElement(d + "specVersion", new XElement(d + "major", 1), new XElement(d + "minor", 0)),
                new XElement(d + "device",
                    new XElement(d + "deviceType", DeviceType),
                    new XElement(d + "friendlyName", Name),
                    new XElement(d + "modelDescription", "Media renderer stand-in"),
                    new XElement(d + "UDN", udn),
                    new XElement(d + "serviceList", service(AVTransport, "/avt"), service(ConnectionManager, "/cm"))));
        }

        private XElement Control(string path, XDocument request)
        {
            // The InstanceID argument of AVTransport actions is never read, so any id acts on the
            // one transport. A UPnP renderer answers an unknown InstanceID with error 718.
            var action = request.Root.Element(Soap + "Body").Elements().First();
            Func<string, string> arg = name => (string)action.Element(name);
            string type = path == "/avt" ? AVTransport : ConnectionManager;
            var result = new List<XElement>();
            lock (guard)
            {
                switch (path + "#" + action.Name.LocalName)
                {
                    case "/avt#SetAVTransportURI":
                        CurrentUri = arg("CurrentURI");
                        Received = null;
                        ResetClock();
                        TransportState = "STOPPED";
                        break;
                    case "/avt#Play":
                        if (string.IsNullOrEmpty(CurrentUri))
                        {
                            throw new UPnPError(701, "Transition not available");
                        }

                        if (TransportState == "PAUSED_PLAYBACK")
                        {
                            TransportState = "PLAYING";
                            clock.Start();
                        }
                        else if (TransportState != "PLAYING" && TransportState != "TRANSITIONING")
                        {
                            TransportState = "TRANSITIONING";
                            failed = false;
                            string uri = CurrentUri;
                            new Thread(() => Fetch(uri)) { IsBackground = true }.Start();
                        }

                        break;
                    case "/avt#Pause":
                        if (TransportState != "PLAYING")
                        {
                            throw new UPnPError(701, "Transition not available");
                        }

                        TransportState = "PAUSED_PLAYBACK";
                        clock.Stop();
                        break;
                    case "/avt#Stop":
                        TransportState = CurrentUri == null ? "NO_MEDIA_PRESENT" : "STOPPED";
                        ResetClock();
                        break;
                    case "/avt#Seek":
                        if (arg("Unit") != "REL_TIME" || CurrentUri == null)
                        {
                            throw new UPnPError(710, "Seek mode not supported");
                        }

                        position = TimeSpan.Parse(arg("Target"), CultureInfo.InvariantCulture);
                        clock.Reset();
                        if (TransportState == "PLAYING")
                        {
                            clock.Start();
                        }

                        break;
                    case "/avt#SetPlayMode":
                        PlayMode = arg("NewPlayMode");
                        break;
                    case "/avt#GetTransportInfo":
                        result.Add(new XElement("CurrentTransportState", TransportState));
                        result.Add(new XElement("CurrentTransportStatus", failed ? "ERROR_OCCURRED" : "OK"));
                        result.Add(new XElement("CurrentSpeed", "1"));
                        break;
                    case "/avt#GetPositionInfo":
                        string time = (position + clock.Elapsed).ToString(@"h\:mm\:ss", CultureInfo.InvariantCulture);
                        result.Add(new XElement("Track", CurrentUri == null ? 0 : 1));
                        result.Add(new XElement("TrackDuration", "0:00:00"));
                        result.Add(new XElement("TrackURI", CurrentUri ?? string.Empty));
                        result.Add(new XElement("RelTime", time));
                        result.Add(new XElement("AbsTime", time));
                        break;
                    case "/cm#GetProtocolInfo":
                        result.Add(new XElement("Source", string.Empty));
                        result.Add(new XElement("Sink", SinkProtocolInfo));
                        break;
                    default:
                        throw new UPnPError(401, "Invalid Action");
                }
            }

            XNamespace u = type;
            return new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "s", Soap),
                new XElement(Soap + "Body", new XElement(u + (action.Name.LocalName + "Response"), new XAttribute(XNamespace.Xmlns + "u", u), result)));
        }

        private void Fetch(string uri)
        {
            byte[] content = null;
            try
            {
                using (var client = new WebClient())
                {
                    content = client.DownloadData(uri);
                }
            }
            catch (WebException)
            {
            }

            lock (guard)
            {
                if (uri != CurrentUri || TransportState != "TRANSITIONING")
                {
                    return;
                }

                Received = content;
                failed = content == null;
                TransportState = content == null ? "STOPPED" : "PLAYING";
                if (content != null)
                {
                    clock.Start();
                }
            }
        }

        private void ResetClock()
        {
            clock.Reset();
            position = TimeSpan.Zero;
        }

        private static XElement Fault(int code, string description)
        {
            XNamespace e = "urn:schemas-upnp-org:control-1-0";
            return new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "s", Soap),
                new XElement(Soap + "Body", new XElement(Soap + "Fault",
                    new XElement("faultcode", "s:Client"), new XElement("faultstring", "UPnPError"),
                    new XElement("detail", new XElement(e + "UPnPError", new XElement(e + "errorCode", code), new XElement(e + "errorDescription", description))))));
        }

        private sealed class UPnPError : Exception
        {
            public UPnPError(int code, string description)
                : base(description)
            {
                Code = code;
            }

            public int Code { get; private set; }
        }
    }
}
