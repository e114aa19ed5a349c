/*
 * Reverse-geocodes a longitude/latitude pair by asking a Nominatim-style server for XML address
 * details and returning them as a GPSPlace, and checks whether that server answers at all.
 * SearchPlace downloads the whole response into memory through CopyStream before parsing it. Both
 * public methods force TLS 1.2 for the whole process and read the server base address from the
 * shared static field at call time.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Cache;
using System.Xml;

namespace Ellemex.Duplicate.Helper
{
    static public class PlaceHelper
    {
        /// <summary>
        /// Base address without a trailing slash; paths such as /reverse are appended to it, and a
        /// change affects every later call.
        /// </summary>
        public static string OSMNominatimServer = "https://nominatim.example";

        /// <summary>
        /// Returns null for out-of-range coordinates, a failed download, or a response with no
        /// addressparts element; address parts the server omits stay null in the result.
        /// </summary>
        public static GPSPlace SearchPlace(double longitude, double latitude)
        {
            // The range check is inclusive: longitude 180 passes, while latitude 90.5 returns null
            // before any request is made.
            if (longitude < -180 || longitude > 180) return null;
            if (latitude < -90 || latitude > 90) return null;

            //SecurityProtocolType.Tls12 : TLS 1.2 (3072)
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            // The two-letter code of the UI culture, for example "fr", asks the server for place
            // names in that language.
            string lang = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            // Invariant culture keeps '.' as the decimal separator whatever the current culture
            // is, and latitude is sent before longitude. Example: longitude 2.35, latitude 48.85
            // and lang "fr" give
            // {server}/reverse?format=xml&lat=48.85&lon=2.35&accept-language=fr&addressdetails=1.
            HttpWebRequest httpwebrequest = (HttpWebRequest)WebRequest.Create(new Uri(string.Format(CultureInfo.InvariantCulture,
                                                                                            "{0}/reverse?format=xml&lat={1}&lon={2}&accept-language={3}&addressdetails=1",
                                                                                            OSMNominatimServer, latitude, longitude, lang)));

            Stream st = null;
            try
            {
                // Network and HTTP errors are traced and leave st null, so the method returns
                // null; GetResponse throws WebException for error statuses too.
                st = CopyStream(httpwebrequest.GetResponse().GetResponseStream());
            }
            catch (Exception e) { Ellemex.DuplicateManager.MHStackTrace.Instance.Trace(e); }
            if (st == null) return null;

            string countryCode = null;
            string country = null;
            string state = null;
            string stateDistrict = null;
            string region = null;
            string county = null;
            string city = null;
            bool found = false;

            try
            {
                //Get response from stream
                XmlTextReader reader = new XmlTextReader(st);
                reader.DtdProcessing = DtdProcessing.Ignore;
                // With DTDs ignored and no resolver, the reader does not fetch external resources
                // while parsing the response.
                reader.XmlResolver = null;

                // Moves onto the reversegeocode element; the do-while then walks every following
                // node looking for addressparts.
                if (reader.ReadToDescendant("reversegeocode"))
                {
                    do
                    {
                        if (reader.Name == "addressparts")
                        {
                            // This is set before the children are read, so if parsing throws
                            // partway through, the method still returns a GPSPlace with whatever
                            // fields were read.
                            found = true;
                            while (reader.Read())
                            {
                                if (reader.NodeType == XmlNodeType.Element)
                                {
                                    switch (reader.Name)
                                    {
                                        // Each inner Read moves from the start tag onto its text
                                        // node, whose Value is the field text.
                                        case "country_code": reader.Read(); countryCode = reader.Value; break;
                                        case "country": reader.Read(); country = reader.Value; break;
                                        case "state": reader.Read(); state = reader.Value; break;
                                        case "state_district": reader.Read(); stateDistrict = reader.Value; break;
                                        case "region": reader.Read(); region = reader.Value; break;
                                        case "county": reader.Read(); county = reader.Value; break;
                                        case "city": reader.Read(); city = reader.Value; break;
                                    }
                                }
                                else if (reader.NodeType == XmlNodeType.EndElement)
                                {
                                    // Leaving addressparts ends the field loop; child elements
                                    // with other names are passed over.
                                    if (reader.Name == "addressparts") break;
                                }
                            }
                            // Drains the rest of the document so the outer loop also ends; only
                            // the first addressparts element is used.
                            while (reader.Read()) { }
                        }
                    } while (reader.Read());
                }
            }
            catch (Exception e) { Ellemex.DuplicateManager.MHStackTrace.Instance.Trace(e); }

            if (!found) return null;

            return new GPSPlace(countryCode, country, state, stateDistrict, region, county, city);
        }

        /// <summary>
        /// Returns true when the server root responds within 10 seconds. A WebException, which
        /// includes HTTP error statuses and timeouts, gives false, while other exception types
        /// reach the caller.
        /// </summary>
        public static bool TestNetwork()
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            HttpWebRequest httpwebrequest = (HttpWebRequest)WebRequest.Create(new Uri(OSMNominatimServer));

            // Reload bypasses any cached copy, so the check really reaches the network.
            RequestCachePolicy rcp = new RequestCachePolicy(RequestCacheLevel.Reload);
            httpwebrequest.CachePolicy = rcp;
            httpwebrequest.Timeout = 10000;
            httpwebrequest.KeepAlive = false;

            try
            {
                // The response is disposed at once; only whether it arrives matters.
                using (httpwebrequest.GetResponse()) { }
            }
            catch (WebException e)
            {
                Ellemex.DuplicateManager.MHStackTrace.Instance.Trace(e);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Copies the remaining bytes of source into a new MemoryStream in 1 KB chunks, then
        /// rewinds it to position 0 so XML parsing starts at the beginning. The source stream is
        /// left open.
        /// </summary>
        static Stream CopyStream(Stream source)
        {
            Stream outStream = new MemoryStream();
            byte[] buffer = new byte[1024];
            int readBytes = 0;
            while ((readBytes = source.Read(buffer, 0, buffer.Length)) > 0)
            {
                outStream.Write(buffer, 0, readBytes);
            }
            outStream.Position = 0;
            return outStream;
        }
    }
}
