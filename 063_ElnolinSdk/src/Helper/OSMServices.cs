/*
 * Talks to map web servers whose addresses come from settings: a search server that looks up
 * places by text or by coordinate, a tile server whose 256-pixel PNG tiles are stitched into a map
 * image with a marker, and a test server probed for reachability. Every download goes through
 * RequestStream, which either runs inline or on a pool thread and posts its callback to the
 * caller's dispatcher, and most downloads then report their outcome to IsServerConnected. That
 * setter probes the test server several times before it accepts a disconnect and raises
 * ServerConnectionChanged.
 */
using Ellemex.FileScannerLib;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.License;
using Ellemex.Library.Helper;
using Elnolin.Sdk.Properties;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Cache;
using System.Threading;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Xml;

namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// Used as one shared instance through Instance; the constructor is private, so every caller
    /// shares the probe request, the timer and the image-build counter below.
    /// </summary>
    public class OSMServices
    {
        /// <summary>
        /// Zoom of every tile request; at level 10 the world is 2^10 = 1024 tiles wide and 1024
        /// tiles high.
        /// </summary>
        private const int ZOOM_LEVEL = 10;
        /// <summary>
        /// Share of the output width placed left of the coordinate; 0.8 puts the marked point 80%
        /// of the way across the image, leaving 20% to its right.
        /// </summary>
        private const double IMAGE_PERCENTAGE_MAJOR_HORIZONTAL = 0.8;
        /// <summary>
        /// Same as the horizontal share, but for the height: the point lands 80% of the way down.
        /// </summary>
        private const double IMAGE_PERCENTAGE_MAJOR_VERTICAL = 0.8;
        /// <summary>
        /// Pixel size of one map tile; fractional tile numbers are multiplied by these to get pixel
        /// positions in the stitched grid.
        /// </summary>
        private const int TILE_WIDTH = 256;
        private const int TILE_HEIGHT = 256;
        /// <summary>
        /// Chunk size used when copying response and tile bytes into memory.
        /// </summary>
        private const int BUFFER_SIZE = 1024;
        /// <summary>
        /// Milliseconds used both as the probe request's timeout and as the interval of the abort
        /// timer.
        /// </summary>
        private const int TEST_TIMEOUT = 10000;

        /// <summary>
        /// Probes still allowed before a disconnect is accepted; -1 means no probe sequence is
        /// running, and 0 means the last allowed probe has failed.
        /// </summary>
        private int testCount = -1;
        /// <summary>
        /// Starts as connected, so the first failure report begins a probe sequence instead of
        /// being accepted at once.
        /// </summary>
        private bool isServerConnected = true;
        /// <summary>
        /// Setting true takes effect at once; setting false only takes effect after the test server
        /// keeps failing. Trace: a first false sets testCount to 2 and probes; each failed probe
        /// reports false again, lowering it to 1 and then 0; the report that finds 0 stores false
        /// and raises the event. Four false reports in a row are therefore needed. Assigning the
        /// value the flag already holds does nothing.
        /// </summary>
        public bool IsServerConnected
        {
            get => this.isServerConnected;
            set
            {
                if (this.isServerConnected != value)
                {
                    if (!value && this.testCount != 0)
                    {
                        if (this.testCount < 0)
                        {
                            this.testCount = 2;
                            this.TestServer();
                        }
                        else
                        {
                            this.testCount--;
                            this.TestServer();
                        }

                        // While probes remain, the new value is not stored; the probe's own result
                        // calls this setter again.
                        return;
                    }
                    else
                    {
                        // Any accepted change, true or a final false, ends the probe sequence so
                        // that the next failure starts a fresh one.
                        this.testCount = -1;
                    }

                    this.isServerConnected = value;

                    // The event is raised with a null sender, on whichever thread set the
                    // property.
                    this.ServerConnectionChanged?.Invoke(null, EventArgs.Empty);
                }
            }
        }

        public event EventHandler ServerConnectionChanged;

        /// <summary>
        /// The probe request in flight. While it is non-null, TestServer returns early.
        /// </summary>
        private HttpWebRequest request;
        /// <summary>
        /// Aborts a slow probe. It is created without an explicit dispatcher, so its ticks run on
        /// the dispatcher of the thread that builds the instance.
        /// </summary>
        private DispatcherTimer timeout;

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private OSMServices()
        {
            // The license check result decides whether server addresses may be refreshed below. It
            // is also handed to PlaceAnalyzeTask, together with the current search server address.
            this.isLicenced = LicenseHelper.GetLimitation((LicenseLimitationId)422, Ellemex.License.GetLimitation_Flag.TestOnly);
            PlaceAnalyzeTask.IsLicensed = this.isLicenced;
            PlaceAnalyzeTask.OSMNominatimServer = Settings.Default.OSMNominatimServer;

            // Only configured here; TestServer starts it for each probe.
            this.timeout = new DispatcherTimer();
            this.timeout.Tick += this.timeout_Tick;
            this.timeout.Interval = TimeSpan.FromMilliseconds(TEST_TIMEOUT);

            // When enabled and licensed, downloads a text list of addresses without blocking and
            // without touching the connection flag. Lines are read in a fixed order: test server,
            // search server, tile server, then tile servers A, B and C. A line is stored only if
            // it is non-empty, starts with http in any case, and differs from the current setting;
            // a rejected line still uses up its position. A short list updates only the first
            // settings, and a failed download passes null and changes nothing.
            if (Settings.Default.OSMUpdateUriFromServer && this.isLicenced == true)
            {
                this.RequestStream(new Uri(Settings.Default.OSMUrlServer), (stream, isXml) =>
                {
                    if (stream != null)
                    {
                        using (StreamReader reader = new StreamReader(stream))
                        {
                            string value = null;
                            if (!reader.EndOfStream)
                            {
                                value = reader.ReadLine();

                                if (!string.IsNullOrEmpty(value) && value.StartsWith("http", StringComparison.OrdinalIgnoreCase) && Settings.Default.OSMTestServer != value)
                                {
                                    try
                                    {
                                        // Each accepted address is saved on its own, so a failure
                                        // while saving one is traced and does not stop the later
                                        // lines.
                                        Settings.Default.OSMTestServer = value;
                                        Settings.Default.Save();
                                    }
                                    catch (Exception ex)
                                    {
                                        MHStackTrace.Instance.Trace(ex);
                                    }
                                }
                            }

                            if (!reader.EndOfStream)
                            {
                                value = reader.ReadLine();

                                if (!string.IsNullOrEmpty(value) && value.StartsWith("http", StringComparison.OrdinalIgnoreCase) && Settings.Default.OSMNominatimServer != value)
                                {
                                    try
                                    {
                                        Settings.Default.OSMNominatimServer = value;
                                        Settings.Default.Save();

                                        // The new search address is also pushed to
                                        // PlaceAnalyzeTask, which otherwise keeps the value
                                        // assigned in this constructor.
                                        PlaceAnalyzeTask.OSMNominatimServer = value;
                                    }
                                    catch (Exception ex)
                                    {
                                        MHStackTrace.Instance.Trace(ex);
                                    }
                                }
                            }

                            if (!reader.EndOfStream)
                            {
                                value = reader.ReadLine();

                                if (!string.IsNullOrEmpty(value) && value.StartsWith("http", StringComparison.OrdinalIgnoreCase) && Settings.Default.OSMTileServer != value)
                                {
                                    try
                                    {
                                        Settings.Default.OSMTileServer = value;
                                        Settings.Default.Save();
                                    }
                                    catch (Exception ex)
                                    {
                                        MHStackTrace.Instance.Trace(ex);
                                    }
                                }
                            }

                            if (!reader.EndOfStream)
                            {
                                value = reader.ReadLine();

                                if (!string.IsNullOrEmpty(value) && value.StartsWith("http", StringComparison.OrdinalIgnoreCase) && Settings.Default.OSMTileServerA != value)
                                {
                                    try
                                    {
                                        Settings.Default.OSMTileServerA = value;
                                        Settings.Default.Save();
                                    }
                                    catch (Exception ex)
                                    {
                                        MHStackTrace.Instance.Trace(ex);
                                    }
                                }
                            }

                            if (!reader.EndOfStream)
                            {
                                value = reader.ReadLine();

                                if (!string.IsNullOrEmpty(value) && value.StartsWith("http", StringComparison.OrdinalIgnoreCase) && Settings.Default.OSMTileServerB != value)
                                {
                                    try
                                    {
                                        Settings.Default.OSMTileServerB = value;
                                        Settings.Default.Save();
                                    }
                                    catch (Exception ex)
                                    {
                                        MHStackTrace.Instance.Trace(ex);
                                    }
                                }
                            }

                            if (!reader.EndOfStream)
                            {
                                value = reader.ReadLine();

                                if (!string.IsNullOrEmpty(value) && value.StartsWith("http", StringComparison.OrdinalIgnoreCase) && Settings.Default.OSMTileServerC != value)
                                {
                                    try
                                    {
                                        Settings.Default.OSMTileServerC = value;
                                        Settings.Default.Save();
                                    }
                                    catch (Exception ex)
                                    {
                                        MHStackTrace.Instance.Trace(ex);
                                    }
                                }
                            }
                        }
                    }
                }, false, false);
            }
        }

        /// <summary>
        /// Ticks every TEST_TIMEOUT once started and is not stopped here, so each tick aborts
        /// whatever probe is pending. An aborted GetResponse throws a WebException, which
        /// TestServer reports as a failed probe.
        /// </summary>
        private void timeout_Tick(object sender, EventArgs e)
        {
            if (this.request != null)
            {
                this.request.Abort();
            }
        }

        #region Instance

        private static OSMServices instance = null;

        /// <summary>
        /// Created lazily on first access. The settings download's callback is posted to the
        /// dispatcher of the thread that first touches Instance.
        /// </summary>
        public static OSMServices Instance => instance ?? (instance = new OSMServices());

        #endregion Instance

        #region Licence

        private bool isLicenced = false;

        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Licenced")]
        public bool IsLicenced => this.isLicenced;

        #endregion Licence

        #region New object id

        /// <summary>
        /// Counter of image builds started by the asynchronous GetImage; GetBitmap compares it
        /// against a snapshot after each tile to notice a newer build.
        /// </summary>
        private long newObjectId = 0;

        /// <summary>
        /// Generates new object id.
        /// </summary>
        /// <returns></returns>
        private long GenerateNewObjectId()
        {
            // Atomic increment, since several pool threads may start image builds at once.
            return Interlocked.Increment(ref this.newObjectId);
        }

        #endregion New object id

        #region Public methods

        /// <summary>
        /// Probes the test server on a pool thread and reports the outcome to IsServerConnected on
        /// the application dispatcher, where the setter may start the next probe of a sequence.
        /// </summary>
        public void TestServer()
        {
            // Only one probe runs at a time; a call while one is pending is dropped, and the
            // pending probe's result stands for both.
            if (this.request != null)
            {
                return;
            }

            ThreadPool.QueueUserWorkItem((state) =>
            {
                // This is a process-wide setting, so it also applies to every other request made
                // through the service point manager.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.SystemDefault;

                this.request = WebRequest.Create(new Uri(Settings.Default.OSMTestServer)) as HttpWebRequest;
                // Reload bypasses any cached copy so the probe really reaches the server, and
                // keep-alive is off so each probe opens a fresh connection.
                this.request.CachePolicy = new RequestCachePolicy(RequestCacheLevel.Reload);
                this.request.Timeout = TEST_TIMEOUT;
                this.request.KeepAlive = false;

                // Stop then Start restarts the interval, giving this probe a full TEST_TIMEOUT
                // before a tick aborts it.
                this.timeout.Stop();
                this.timeout.Start();

                try
                {
                    // Only reaching the server matters, so the response is disposed unread; an
                    // error status or an abort ends up in the WebException branch instead.
                    using (this.request.GetResponse()) { }

                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // The request is cleared before the flag is set, so a retry started by the
                        // setter is not blocked by the guard at the top.
                        this.request = null;
                        this.IsServerConnected = true;
                    }));
                }
                catch (WebException ex)
                {
                    // Only WebException is handled here, and it counts as a failed probe.
                    Trace.TraceInformation(ex.Message);

                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.request = null;
                        this.IsServerConnected = false;
                    }));

                }
            }, null);
        }

        /// <summary>
        /// Blocking forward search: the callback runs inline, so result is assigned before the
        /// return. Returns null when the request failed, an empty dictionary for a non-XML reply,
        /// and otherwise the places keyed by coordinate, each tagged with fileKey.
        /// </summary>
        public IDictionary<GPSCoordinate, GPSPlace> FindPlace(string key, long fileKey)
        {
            // XML output with address details is requested, which is the format ParsePlace reads.
            string url = string.Format(CultureInfo.InvariantCulture, "{0}/search?q={1}&format=xml&polygon=0&addressdetails=1", Settings.Default.OSMNominatimServer, key);

            IDictionary<GPSCoordinate, GPSPlace> result = null;

            this.RequestStream(new Uri(url), (stream, isXml) =>
            {
                result = this.ParsePlace(stream == null ? null : new XmlTextReader(stream), isXml, fileKey);
            }, true, true);

            return result;
        }

        /// <summary>
        /// Non-blocking search. The request runs on a pool thread and the callback is posted to the
        /// calling thread's dispatcher, so it only runs if that thread processes its dispatcher
        /// queue. The callback receives the same values as the blocking overload, including null on
        /// failure.
        /// </summary>
        public void FindPlace(string key, long fileKey, Action<IDictionary<GPSCoordinate, GPSPlace>> callback)
        {
            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }

            string url = string.Format(CultureInfo.InvariantCulture, "{0}/search?q={1}&format=xml&polygon=0&addressdetails=1", Settings.Default.OSMNominatimServer, key);

            this.RequestStream(new Uri(url), (stream, isXml) =>
            {
                callback(this.ParsePlace(stream == null ? null : new XmlTextReader(stream), isXml, fileKey));
            }, false, true);
        }

        /// <summary>
        /// Blocking reverse lookup. Returns null if the request failed; otherwise returns a place
        /// with fileKey -1 whose fields are null for any part the reply lacked.
        /// </summary>
        public GPSPlace FindCoordinate(GPSCoordinate position)
        {
            if (position == null)
            {
                throw new ArgumentNullException(nameof(position));
            }

            // The invariant culture writes coordinates with a dot separator whatever the machine's
            // locale, e.g. lat=48.5 rather than lat=48,5.
            string url = string.Format(CultureInfo.InvariantCulture, "{0}/reverse?format=xml&lat={1}&lon={2}&addressdetails=1", Settings.Default.OSMNominatimServer, position.Latitude, position.Longitude);

            GPSPlace result = null;

            this.RequestStream(new Uri(url), (stream, isXml) =>
            {
                result = this.ParseCoordinate(stream == null ? null : new XmlTextReader(stream), isXml);
            }, true, true);

            return result;
        }

        /// <summary>
        /// Non-blocking reverse lookup; as with the asynchronous FindPlace, the callback comes back
        /// through the calling thread's dispatcher.
        /// </summary>
        public void FindCoordinate(GPSCoordinate coordinate, Action<GPSPlace> callback)
        {
            if (coordinate == null)
            {
                throw new ArgumentNullException(nameof(coordinate));
            }

            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }

            string url = string.Format(CultureInfo.InvariantCulture, "{0}/reverse?format=xml&lat={1}&lon={2}&addressdetails=1", Settings.Default.OSMNominatimServer, coordinate.Latitude, coordinate.Longitude);

            this.RequestStream(new Uri(url), (stream, isXml) =>
            {
                callback(this.ParseCoordinate(stream == null ? null : new XmlTextReader(stream), isXml));
            }, false, true);
        }

        /// <summary>
        /// Builds the map image on the calling thread and blocks through every tile download.
        /// Returns null if any tile fails, or if an asynchronous GetImage starts in the meantime.
        /// </summary>
        public ImageSource GetImage(GPSCoordinate coordinate, int width, int height, Uri marker)
        {
            if (coordinate == null)
            {
                throw new ArgumentNullException(nameof(coordinate));
            }

            if (marker == null)
            {
                throw new ArgumentNullException(nameof(marker));
            }

            // The current dispatcher belongs to the calling thread, so the final Invoke in
            // GetBitmap runs inline.
            return this.GetBitmap(coordinate, width, height, marker, System.Windows.Threading.Dispatcher.CurrentDispatcher);
        }

        /// <summary>
        /// Builds the image on a pool thread, then posts callback with the image (or null) and the
        /// untouched data to the calling thread's dispatcher. Starting a build makes any older
        /// build that has not finished return null.
        /// </summary>
        public void GetImage(GPSCoordinate coordinate, int width, int height, Uri marker, Action<ImageSource, object> callback, object data)
        {
            if (coordinate == null)
            {
                throw new ArgumentNullException(nameof(coordinate));
            }

            if (marker == null)
            {
                throw new ArgumentNullException(nameof(marker));
            }

            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }

            Dispatcher dispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;

            // queued for thread pool
            ThreadPool.QueueUserWorkItem(state =>
            {
                // Bumping the counter before GetBitmap takes its snapshot makes older builds see a
                // changed value after their next tile and give up.
                this.GenerateNewObjectId();

                // GetBitmap ends with a blocking Invoke on dispatcher, so the calling thread must
                // stay free to process it while this worker waits.
                ImageSource image = this.GetBitmap(coordinate, width, height, marker, dispatcher);

                dispatcher.BeginInvoke(new Action<object>(argu =>
                {
                    callback(image, argu);
                }), data);
            });
        }
        #endregion Public methods

        #region Private methods

        /// <summary>
        /// Single entry point for every download. With isSyncronized true, the callback runs on
        /// this thread before the method returns; otherwise the request runs through
        /// SimpleTaskThreadPool and the callback is posted to this thread's dispatcher.
        /// setConnection decides whether the outcome updates IsServerConnected.
        /// </summary>
        private void RequestStream(Uri uri, Action<Stream, bool> callback, bool isSyncronized, bool setConnection)
        {
            if (isSyncronized == true)
            {
                this.RequestStreamInternal(uri, callback, null, setConnection);
            }
            else
            {
                Dispatcher dispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;

                SimpleTaskThreadPool.QueueUserWorkItem(() =>
                {
                    this.RequestStreamInternal(uri, callback, dispatcher, setConnection);
                });
            }
        }

        /// <summary>
        /// Downloads uri fully into memory and hands the callback the stream and whether the reply
        /// is XML. On a WebException the stream is null, isXml is false and the connection counts
        /// as lost. With a dispatcher, both the callback and the flag update run on its thread,
        /// otherwise on the current one, and the callback always goes first.
        /// </summary>
        private void RequestStreamInternal(Uri uri, Action<Stream, bool> callback, Dispatcher dispatcher, bool setConnection)
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.SystemDefault;

            HttpWebRequest request = WebRequest.Create(uri) as HttpWebRequest;

            request.UserAgent = "MediaHome";

            bool isConnected = true;

            Stream responseStream = null;

            bool isXml = false;

            try
            {
                WebResponse response = request.GetResponse();

                // Copying into memory lets the callback read the body independently of the network
                // stream, even after it has been posted to another thread.
                responseStream = this.CopyStream(response.GetResponseStream());

                // Only text/xml replies are parsed; the parsers treat anything else as carrying no
                // data.
                isXml = response.ContentType.StartsWith("text/xml", StringComparison.OrdinalIgnoreCase);
            }
            catch (WebException ex)
            {
                isConnected = false;

                Trace.TraceWarning(ex.Message);
            }

            if (dispatcher != null)
            {
                dispatcher.BeginInvoke(new Action(() =>
                {
                    callback(responseStream, isXml);
                    if (setConnection)
                    {
                        this.IsServerConnected = isConnected;
                    }
                }));
            }
            else
            {
                callback(responseStream, isXml);
                if (setConnection)
                {
                    this.IsServerConnected = isConnected;
                }
            }
        }

        /// <summary>
        /// Reads source to the end in 1024-byte chunks and returns a MemoryStream rewound to its
        /// first byte.
        /// </summary>
        private Stream CopyStream(Stream source)
        {
            Stream destination = new MemoryStream();

            byte[] buffer = new byte[BUFFER_SIZE];

            int size;

            while ((size = source.Read(buffer, 0, buffer.Length)) > 0)
            {
                destination.Write(buffer, 0, size);
            }

            destination.Position = 0;

            return destination;
        }

        /// <summary>
        /// Reverse lookups are not tied to a file, so -1 is passed as the file key.
        /// </summary>
        private GPSPlace ParseCoordinate(XmlTextReader xmlReader, bool isXml)
        {
            return this.ParseCoordinate(xmlReader, isXml, -1);
        }

        /// <summary>
        /// Returns null only for a null reader; a non-XML reply still yields a place with every
        /// field null. Example: &lt;reversegeocode&gt;&lt;result&gt;Main St 1,
        /// Town&lt;/result&gt;&lt;addressparts&gt;&lt;road&gt;Main
        /// St&lt;/road&gt;&lt;city&gt;Town&lt;/city&gt;&lt;/addressparts&gt;&lt;/reversegeocode&gt;
        /// gives display name "Main St 1, Town", road "Main St" and city "Town", with the rest
        /// null. Malformed XML throws an XmlException out of this method, since nothing here
        /// catches it.
        /// </summary>
        private GPSPlace ParseCoordinate(XmlTextReader xmlReader, bool isXml, long fileKey)
        {
            if (xmlReader == null)
            {
                return null;
            }

            string displayName = null;

            string country = null;
            string state = null;
            string city = null;
            string county = null;
            string suburb = null;
            string road = null;
            string house = null;
            string postcode = null;

            if (isXml == true)
            {
                // Positions the reader on the root element; if there is none, the loop is skipped
                // and an all-null place is returned.
                if (xmlReader.ReadToDescendant("reversegeocode") == true)
                {
                    do
                    {
                        // Only the name is checked, but the reader meets addressparts first as a
                        // start tag, and the inner loop then consumes everything up to its end
                        // tag.
                        if (xmlReader.Name == "addressparts")
                        {
                            while (xmlReader.Read() == true)
                            {
                                if (xmlReader.NodeType == XmlNodeType.Element)
                                {
                                    switch (xmlReader.Name)
                                    {
                                        case "country":
                                            // Read moves from the start tag to its text node,
                                            // whose Value becomes the field; unknown elements are
                                            // passed over.
                                            xmlReader.Read();
                                            country = xmlReader.Value;
                                            break;
                                        case "state":
                                            xmlReader.Read();
                                            state = xmlReader.Value;
                                            break;
                                        case "city":
                                            xmlReader.Read();
                                            city = xmlReader.Value;
                                            break;
                                        case "county":
                                            xmlReader.Read();
                                            county = xmlReader.Value;
                                            break;
                                        case "suburb":
                                            xmlReader.Read();
                                            suburb = xmlReader.Value;
                                            break;
                                        case "road":
                                            xmlReader.Read();
                                            road = xmlReader.Value;
                                            break;
                                        case "house":
                                            xmlReader.Read();
                                            house = xmlReader.Value;
                                            break;
                                        case "postcode":
                                            xmlReader.Read();
                                            postcode = xmlReader.Value;
                                            break;
                                    }
                                }
                                else if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name == "addressparts")
                                {
                                    // Ends the address part. Anything after it, including a later
                                    // result element, is ignored, because the following loop reads
                                    // to the end and so ends the outer loop too.
                                    break;
                                }
                            }

                            // skip the rest of the document
                            while (xmlReader.Read() == true)
                            {
                            }
                        }
                        else if (xmlReader.Name == "result" && xmlReader.NodeType == XmlNodeType.Element)
                        {
                            // The first text node after the result start tag is taken as the
                            // display name.
                            while (xmlReader.Read() == true)
                            {
                                if (xmlReader.NodeType == XmlNodeType.Text)
                                {
                                    displayName = xmlReader.Value;
                                    break;
                                }
                            }
                        }
                    }
                    while (xmlReader.Read() == true);
                }
            }

            return new GPSPlace(fileKey, displayName, country, state, city, county, suburb, road, house, postcode);
        }

        /// <summary>
        /// Returns null for a null reader, and an empty dictionary for a non-XML reply or one
        /// without search results. Each place element is collected from its start tag to its end
        /// tag: attributes give lat, lon and display name, and child elements give the address
        /// parts. Example: &lt;place lat="52.5" lon="13.4"
        /// display_name="X"&gt;&lt;city&gt;X&lt;/city&gt;&lt;/place&gt; adds key (52.5, 13.4) with
        /// city X.
        /// </summary>
        private IDictionary<GPSCoordinate, GPSPlace> ParsePlace(XmlTextReader xmlReader, bool isXml, long fileKey)
        {
            if (xmlReader == null)
            {
                return null;
            }

            IDictionary<GPSCoordinate, GPSPlace> result = new Dictionary<GPSCoordinate, GPSPlace>();

            try
            {
                if (isXml == true)
                {
                    if (xmlReader.ReadToDescendant("searchresults") == true)
                    {
                        // Moves to the first place element, so the loop starts on a start tag.
                        if (xmlReader.ReadToDescendant("place") == true)
                        {
                            string displayName = null;

                            string country = null;
                            string state = null;
                            string city = null;
                            string county = null;
                            string suburb = null;
                            string road = null;
                            string house = null;
                            string postcode = null;

                            double lat = 0;
                            double lon = 0;

                            do
                            {
                                if (xmlReader.Name == "place")
                                {
                                    if (xmlReader.NodeType == XmlNodeType.Element)
                                    {
                                        // Fields are cleared at each start tag so that values from
                                        // one place never carry into the next.
                                        displayName = null;

                                        country = null;
                                        state = null;
                                        city = null;
                                        county = null;
                                        suburb = null;
                                        road = null;
                                        house = null;
                                        postcode = null;

                                        // Coordinates are parsed with the invariant culture; a
                                        // missing or unreadable attribute becomes 0.0 instead of
                                        // failing.
                                        if (!double.TryParse(xmlReader.GetAttribute("lat"), NumberStyles.Number, CultureInfo.InvariantCulture, out lat))
                                        {
                                            lat = 0.0;
                                        }

                                        if (!double.TryParse(xmlReader.GetAttribute("lon"), NumberStyles.Number, CultureInfo.InvariantCulture, out lon))
                                        {
                                            lon = 0.0;
                                        }

                                        displayName = xmlReader.GetAttribute("display_name");
                                    }
                                    else if (xmlReader.NodeType == XmlNodeType.EndElement)
                                    {
                                        // Stored only at the end tag, after the children have been
                                        // read, so a place written as an empty element has no end
                                        // tag and is not added. A place whose coordinate equals an
                                        // earlier key replaces that entry.
                                        result[new GPSCoordinate(lat, lon)] = new GPSPlace(fileKey, displayName, country, state, city, county, suburb, road, house, postcode);
                                    }
                                }
                                else if (xmlReader.NodeType == XmlNodeType.Element)
                                {
                                    // Child elements of a place fill its address parts in the same
                                    // way as in ParseCoordinate.
                                    switch (xmlReader.Name)
                                    {
                                        case "country":
                                            xmlReader.Read();
                                            country = xmlReader.Value;
                                            break;
                                        case "state":
                                            xmlReader.Read();
                                            state = xmlReader.Value;
                                            break;
                                        case "city":
                                            xmlReader.Read();
                                            city = xmlReader.Value;
                                            break;
                                        case "county":
                                            xmlReader.Read();
                                            county = xmlReader.Value;
                                            break;
                                        case "suburb":
                                            xmlReader.Read();
                                            suburb = xmlReader.Value;
                                            break;
                                        case "road":
                                            xmlReader.Read();
                                            road = xmlReader.Value;
                                            break;
                                        case "house":
                                            xmlReader.Read();
                                            house = xmlReader.Value;
                                            break;
                                        case "postcode":
                                            xmlReader.Read();
                                            postcode = xmlReader.Value;
                                            break;
                                    }
                                }
                            }
                            while (xmlReader.Read() == true);
                        }
                    }
                }
            }
            catch (XmlException)
            {
                // invalid xml, return the places parsed so far
            }

            return result;
        }

        /// <summary>
        /// Works out which tiles cover the requested area, downloads and draws them one by one,
        /// adds the marker, renders the grid, then crops a width-by-height window on dispatcher's
        /// thread. Example for width 256: tile x 550.3 gives a region from 549.5 to 550.5, tile
        /// columns 549 and 550, a 512-pixel grid and a crop starting 128 pixels in. The point then
        /// sits at 332.8 - 128 = 204.8 pixels, which is 80% of 256.
        /// </summary>
        private ImageSource GetBitmap(GPSCoordinate coordinate, int width, int height, Uri marker, Dispatcher dispatcher)
        {
            double coordinateTileHorizontal;
            double coordinateTileVertical;
            this.CoordinateToTileNumber(coordinate, ZOOM_LEVEL, out coordinateTileHorizontal, out coordinateTileVertical);

            // Region edges in fractional tile units: 80% of the image lies left of and above the
            // point, and 20% right of and below it.
            double tileRegionLeft = coordinateTileHorizontal - ((width * IMAGE_PERCENTAGE_MAJOR_HORIZONTAL) / TILE_WIDTH);
            double tileRegionRight = coordinateTileHorizontal + (width * (1.0 - IMAGE_PERCENTAGE_MAJOR_HORIZONTAL)) / TILE_WIDTH;
            double tileRegionTop = coordinateTileVertical - ((height * IMAGE_PERCENTAGE_MAJOR_VERTICAL) / TILE_HEIGHT);
            double tileRegionBottom = coordinateTileVertical + (height * (1.0 - IMAGE_PERCENTAGE_MAJOR_VERTICAL)) / TILE_HEIGHT;

            int tileIndexLeft = (int)tileRegionLeft;
            int tileIndexRight = (int)tileRegionRight;
            // Rounds the right edge up, so a region ending inside a tile includes that tile; an
            // edge that is already whole stays as it is, because the loop bound is exclusive.
            if (tileRegionRight - tileIndexRight > 1e-15)
            {
                tileIndexRight += 1;
            }

            int tileIndexTop = (int)tileRegionTop;
            int tileIndexBottom = (int)tileRegionBottom;
            if (tileRegionBottom - tileIndexBottom > 1e-15)
            {
                tileIndexBottom += 1;
            }

            // Snapshot of the build counter; a change during the loop means a newer asynchronous
            // build has started.
            long objectId = this.newObjectId;

            DrawingVisual drawingVisual = new DrawingVisual();

            using (DrawingContext drawingContext = drawingVisual.RenderOpen())
            {
                for (int tileIndexX = tileIndexLeft; tileIndexX < tileIndexRight; tileIndexX++)
                {
                    for (int tileIndexY = tileIndexTop; tileIndexY < tileIndexBottom; tileIndexY++)
                    {
                        string url = string.Format(CultureInfo.InvariantCulture, "{0}/{1}/{2}/{3}.png", Settings.Default.OSMTileServer, ZOOM_LEVEL, tileIndexX, tileIndexY);

                        bool result = true;

                        // Each tile is fetched synchronously, and each fetch also updates the
                        // connection flag.
                        this.RequestStream(new Uri(url), (stream, isXml) =>
                        {
                            result = this.DrawTile(drawingContext, tileIndexX - tileIndexLeft, tileIndexY - tileIndexTop, stream);
                        }, true, true);

                        // Returning from inside the using disposes the drawing context, and the
                        // caller receives null.
                        if (result == false || objectId != this.newObjectId)
                        {
                            return null;
                        }
                    }
                }

                // Position of the point in grid pixels, measured from the first tile's corner.
                double markerHorizontalPosition = (coordinateTileHorizontal - tileIndexLeft) * TILE_WIDTH;
                double markerVerticalPosition = (coordinateTileVertical - tileIndexTop) * TILE_HEIGHT;

                // The marker is loaded as an application resource, so marker must be a URI that
                // Application.GetResourceStream resolves.
                PngBitmapDecoder markerDecoder = new PngBitmapDecoder(Application.GetResourceStream(marker).Stream, BitmapCreateOptions.None, BitmapCacheOption.Default);

                double markerWidth = markerDecoder.Frames[0].Width;
                double markerHeight = markerDecoder.Frames[0].Height;
                // The marker is drawn with its bottom centre on the point, so its lower tip marks
                // the coordinate.
                drawingContext.DrawImage(markerDecoder.Frames[0], new Rect(markerHorizontalPosition - markerWidth / 2, markerVerticalPosition - markerHeight, markerWidth, markerHeight));
            }

            // 96 DPI makes one drawing unit one pixel, matching the 256-unit tile rectangles.
            RenderTargetBitmap renderTarget = new RenderTargetBitmap((tileIndexRight - tileIndexLeft) * TILE_WIDTH, (tileIndexBottom - tileIndexTop) * TILE_HEIGHT, 96, 96, PixelFormats.Pbgra32);

            renderTarget.Render(drawingVisual);

            BmpBitmapEncoder encoder = new BmpBitmapEncoder();

            encoder.Frames.Add(BitmapFrame.Create(renderTarget));

            MemoryStream bitmapStream = new MemoryStream();

            encoder.Save(bitmapStream);

            bitmapStream.Position = 0;

            // The final BitmapSource is created on dispatcher's thread, because a WPF bitmap
            // belongs to the thread that creates it and the caller uses it there.
            return dispatcher.Invoke<ImageSource>(() =>
            {
                using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(bitmapStream))
                {
                    // Offset of the region's top-left corner inside the grid, e.g. (549.5 - 549) *
                    // 256 = 128 pixels.
                    double finalImageLeftPosition = (tileRegionLeft - tileIndexLeft) * TILE_WIDTH;
                    double finalImageTopPosition = (tileRegionTop - tileIndexTop) * TILE_HEIGHT;

                    using (System.Drawing.Bitmap tempImage = bitmap.Clone(new System.Drawing.Rectangle((int)finalImageLeftPosition, (int)finalImageTopPosition, width, height), System.Drawing.Imaging.PixelFormat.Format32bppArgb))
                    {
                        IntPtr hBitmap = tempImage.GetHbitmap();
                        try
                        {
                            return Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                        }
                        finally
                        {
                            // The bitmap source holds its own copy of the pixels.
                            NativeMethods.DeleteObject(hBitmap);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Standard Web Mercator tile numbering: the integer part is the tile index and the
        /// fraction is the position inside that tile. Example at zoom 10: latitude 0, longitude 0
        /// gives 180 / 360 * 1024 = 512 horizontally and (1 - ln(0 + 1) / pi) / 2 * 1024 = 512
        /// vertically.
        /// </summary>
        private void CoordinateToTileNumber(GPSCoordinate coordinate, int zoom, out double tileNumberHorizontal, out double tileNumberVertical)
        {
            tileNumberHorizontal = (coordinate.Longitude + 180) / 360 * (1 << zoom);
            tileNumberVertical = (1 - Math.Log(Math.Tan(coordinate.Latitude * Math.PI / 180) + 1 / Math.Cos(coordinate.Latitude * Math.PI / 180)) / Math.PI) / 2 * (1 << zoom);
        }

        /// <summary>
        /// Draws one tile at grid cell (x, y). Returns false for a failed download or for any error
        /// while reading or decoding the tile, which makes GetBitmap give up.
        /// </summary>
        private bool DrawTile(DrawingContext drawingContext, int x, int y, Stream stream)
        {
            if (stream == null)
            {
                return false;
            }

            try
            {
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    byte[] buffer = new byte[BUFFER_SIZE];
                    while (true)
                    {
                        int count = stream.Read(buffer, 0, BUFFER_SIZE);
                        if (count <= 0)
                        {
                            break;
                        }

                        memoryStream.Write(buffer, 0, count);
                    }

                    memoryStream.Position = 0;

                    // OnLoad decodes the pixels now, before the memory stream is disposed at the
                    // end of the using.
                    PngBitmapDecoder decoder = new PngBitmapDecoder(memoryStream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);

                    // Cell (x, y) starts at pixel (256x, 256y) in the grid.
                    drawingContext.DrawImage(decoder.Frames[0], new Rect(TILE_WIDTH * x, TILE_HEIGHT * y, TILE_WIDTH, TILE_HEIGHT));

                    return true;
                }
            }
            catch (Exception ex)
            {
                Trace.TraceWarning(ex.Message);
                return false;
            }
        }

        #endregion Private methods
    }
}
