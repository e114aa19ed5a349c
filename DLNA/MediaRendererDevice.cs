/*
 * Turns a UPnP renderer found by discovery into a play-to device. Read downloads the device
 * description and resolves the AVTransport and ConnectionManager control URLs against the
 * description's own URL. It then asks ConnectionManager for its sink protocols and derives the
 * MIME list and the MKV and MP3 flags from them. Invoke is the shared SOAP helper: it posts an
 * action envelope and returns the response's output arguments by name, and it turns an HTTP error
 * that carries a UPnP fault into an InvalidOperationException. The controller is created lazily,
 * once per device, under the same lock that StopPolling takes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using ManagedUPnP;
using MediaController.PlayTo;

namespace Elnolin.Plugins.DLNA
{
    /// <summary>
    /// A UPnP media renderer found by the search: its name and model from its description, the kinds of media it takes
    /// (ConnectionManager's sink protocols) and its AVTransport control address. The hub's wrappers dispose the devices
    /// they hold, so a device is no disposable: it goes offline when the manager drops it.
    /// </summary>
    public sealed class MediaRendererDevice : IPlayToDevice
    {
        /// <summary>
        /// Matched exactly against each serviceType in the description; when passed to Invoke it
        /// also becomes the action's XML namespace and the SOAPACTION prefix.
        /// </summary>
        internal const string AVTransportType = "urn:schemas-upnp-org:service:AVTransport:1";
        private const string ConnectionManagerType = "urn:schemas-upnp-org:service:ConnectionManager:1";
        /// <summary>
        /// SOAP 1.1 envelope namespace, used both to build requests and to find the Body element of
        /// responses.
        /// </summary>
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";

        /// <summary>
        /// Serializes lazy creation of the controller with StopPolling, so both see the same
        /// instance.
        /// </summary>
        private readonly object guard = new object();
        /// <summary>
        /// Holds the third field of each sink protocol entry; it starts empty, so HasProtocolInfo
        /// and CanPlayTo answer false when ConnectionManager is absent or returns nothing usable.
        /// </summary>
        private List<string> sinkMimeTypes = new List<string>();
        /// <summary>
        /// Null until GetPlayToController is first called.
        /// </summary>
        private MediaRendererController controller;

        /// <summary>
        /// Instances come only from Read.
        /// </summary>
        private MediaRendererDevice()
        {
        }

        public string DeviceId { get; private set; }

        public bool IsOnline { get; internal set; }

        public string DeviceName { get; private set; }

        public string ModelDescription { get; private set; }

        public bool SupportMKV { get; set; }

        public bool SupportMP3 { get; set; }

        /// <summary>
        /// True only when GetProtocolInfo yielded at least one entry with three or more
        /// colon-separated fields.
        /// </summary>
        internal bool HasProtocolInfo
        {
            get { return sinkMimeTypes.Count > 0; }
        }

        /// <summary>
        /// An absolute URL, already resolved against the description's location.
        /// </summary>
        internal Uri AVTransport { get; private set; }

        internal IPAddress Address { get; private set; }

        internal MediaStreamServer Streams { get; private set; }

        /// <summary>
        /// Reads the renderer's description (and the kinds of media it takes); null when it has no AVTransport or can't
        /// be read.
        /// </summary>
        internal static MediaRendererDevice Read(Device device, MediaStreamServer streams)
        {
            // Every failure here (network, XML, a missing device element, a SOAP fault, a missing
            // Sink argument) makes Read return null, so the renderer is not offered.
            try
            {
                var location = new Uri(device.DocumentURL);
                // Every element lookup in the description is qualified with the UPnP device
                // namespace.
                XNamespace d = "urn:schemas-upnp-org:device-1-0";
                XElement description;
                using (var client = new WebClient())
                {
                    // If the root has no device element, description is null and the next use
                    // throws, which the catch turns into null.
                    description = XDocument.Parse(client.DownloadString(location)).Root.Element(d + "device");
                }

                Func<string, Uri> control = type => description.Descendants(d + "service")
                    .Where(s => (string)s.Element(d + "serviceType") == type)
                    .Select(s => new Uri(location, (string)s.Element(d + "controlURL"))).FirstOrDefault();
                var renderer = new MediaRendererDevice
                {
                    DeviceId = device.UniqueDeviceName,
                    DeviceName = device.FriendlyName,
                    ModelDescription = (string)description.Element(d + "modelDescription") ?? string.Empty,
                    AVTransport = control(AVTransportType),
                    Address = device.RootHostAddresses.FirstOrDefault(),
                    Streams = streams,
                    IsOnline = true
                };
                // ConnectionManager is optional: without it the device is still returned, with an
                // empty sink list and both flags false.
                var connectionManager = control(ConnectionManagerType);
                // A renderer without an AVTransport control URL or a host address is dropped.
                if (renderer.AVTransport == null || renderer.Address == null)
                {
                    return null;
                }

                if (connectionManager != null)
                {
                    // Sink is a comma-separated list of protocolInfo entries whose third field is
                    // the MIME type; "http-get:*:audio/mpeg:*" yields "audio/mpeg". Entries with
                    // fewer than three fields are skipped, and a response without Sink throws
                    // KeyNotFoundException, which the catch turns into null.
                    renderer.sinkMimeTypes = Invoke(connectionManager, ConnectionManagerType, "GetProtocolInfo")["Sink"]
                        .Split(',').Select(protocol => protocol.Split(':')).Where(fields => fields.Length > 2).Select(fields => fields[2]).ToList();
                    // An exact, case-sensitive match, unlike the case-insensitive prefix test in
                    // CanPlayTo.
                    renderer.SupportMKV = renderer.sinkMimeTypes.Contains("video/x-matroska") || renderer.sinkMimeTypes.Contains("video/x-mkv");
                    renderer.SupportMP3 = renderer.sinkMimeTypes.Contains("audio/mpeg") || renderer.sinkMimeTypes.Contains("audio/mp3");
                }

                return renderer;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Sends a SOAP action to a service of a renderer and answers the values it returns; a UPnP error throws.
        /// </summary>
        internal static IDictionary<string, string> Invoke(Uri control, string serviceType, string action, params string[] namesAndValues)
        {
            // The service type doubles as the namespace of the action element, declared with
            // prefix "u".
            XNamespace u = serviceType;
            var call = new XElement(u + action, new XAttribute(XNamespace.Xmlns + "u", u));
            // namesAndValues alternates argument name and value, so ("InstanceID", "0", "Speed",
            // "1") gives two unqualified child elements; the array must have an even length.
            for (int i = 0; i < namesAndValues.Length; i += 2)
            {
                call.Add(new XElement(namesAndValues[i], namesAndValues[i + 1]));
            }

            var envelope = new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "s", Soap),
                new XAttribute(Soap + "encodingStyle", "http://schemas.xmlsoap.org/soap/encoding/"), new XElement(Soap + "Body", call));
            var request = (HttpWebRequest)WebRequest.Create(control);
            request.Method = "POST";
            // Ten seconds, which applies both to GetRequestStream and to GetResponse.
            request.Timeout = 10000;
            request.ContentType = "text/xml; charset=\"utf-8\"";
            // The header value is quoted "serviceType#action", which is the form UPnP control
            // requires.
            request.Headers.Add("SOAPACTION", "\"" + serviceType + "#" + action + "\"");
            // Serialized without indentation; an XElement's ToString writes no XML declaration.
            var bytes = Encoding.UTF8.GetBytes(envelope.ToString(SaveOptions.DisableFormatting));
            using (var body = request.GetRequestStream())
            {
                body.Write(bytes, 0, bytes.Length);
            }

            try
            {
                using (var response = request.GetResponse())
                {
                    // Body's first child is the action's response element, and its children become
                    // a dictionary keyed by local name. An empty response gives an empty
                    // dictionary, and duplicate argument names throw.
                    return XDocument.Load(response.GetResponseStream()).Root.Element(Soap + "Body").Elements().First()
                        .Elements().ToDictionary(e => e.Name.LocalName, e => e.Value);
                }
            }
            catch (WebException e)
            {
                // With no HTTP response at all (timeout, refused connection), the original
                // WebException propagates unchanged.
                if (e.Response == null)
                {
                    throw;
                }

                using (e.Response)
                {
                    // errorCode and errorDescription are searched for anywhere in the fault by
                    // local name, giving a message such as "Play: UPnP error <code>
                    // <description>". A fault body that is not XML throws from Load instead.
                    var fault = XDocument.Load(e.Response.GetResponseStream()).Descendants().ToList();
                    throw new InvalidOperationException(action + ": UPnP error " +
                        fault.Where(x => x.Name.LocalName == "errorCode").Select(x => x.Value).FirstOrDefault() + " " +
                        fault.Where(x => x.Name.LocalName == "errorDescription").Select(x => x.Value).FirstOrDefault(), e);
                }
            }
        }

        public bool CanPlayTo(MediaKind mediaKind)
        {
            // Only Image, Video and Audio map to a prefix; any other kind answers false.
            string prefix = mediaKind == MediaKind.Image ? "image/" : mediaKind == MediaKind.Video ? "video/" : mediaKind == MediaKind.Audio ? "audio/" : null;
            return prefix != null && sinkMimeTypes.Any(type => type.StartsWith(prefix, StringComparison.OrdinalIgnoreCase));
        }

        public IPlayToDeviceController GetPlayToController()
        {
            lock (guard)
            {
                // Every call returns the same controller instance.
                return controller ?? (controller = new MediaRendererController(this));
            }
        }

        /// <summary>
        /// Does nothing when no controller has been created yet.
        /// </summary>
        internal void StopPolling()
        {
            lock (guard)
            {
                if (controller != null)
                {
                    controller.StopPolling();
                }
            }
        }
    }
}
