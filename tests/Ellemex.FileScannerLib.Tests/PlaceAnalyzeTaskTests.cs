/*
 * Runs PlaceAnalyzeTask against a real media library in a temporary folder and a small loopback
 * server that answers Nominatim reverse look-ups. Each photo gets a position. The task asks the
 * server for places, groups photos into event places by distance and into local places by the
 * returned city, and marks the files as analyzed. The task reads two static settings, IsLicensed
 * and OSMNominatimServer, and each test sets both before running. Run calls AnalyzeNextFiles until
 * it returns false, and FilesOfPlaceOf reads the groups back through the PlaceFile links.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmContracts;
using Xunit;

namespace Ellemex.FileScannerLib.Tests
{
    using File = Ellemex.Framework.MediaLibrary.File;
    using MediaLibrary = Ellemex.Framework.MediaLibrary.MediaLibrary;

    public class PlaceAnalyzeTaskTests
    {
        [Fact]
        public void PhotosAreGroupedIntoEventAndLocalPlaces_NearOnesWithoutAnotherLookUp()
        {
            // Disposal runs in reverse order: the library closes before its folder is deleted, and
            // the server stops last.
            using (var server = new NominatimServer())
            using (var temp = new Library())
            using (var library = temp.Open())
            {
                var a = temp.AddPhoto(library, "a", 48.0, 11.0);
                // b is close enough to share a's event place, so it needs no look-up of its own;
                // four photos cause three requests.
                var b = temp.AddPhoto(library, "b", 48.001, 11.001);   // about 130 m from a
                var c = temp.AddPhoto(library, "c", 50.1, 8.7);
                // d gets the same city from the server but is too far away for a's event place, so
                // it joins a only in a local place.
                var d = temp.AddPhoto(library, "d", 48.5, 11.5);       // same city name as a, 66 km away
                // These static settings are read by every PlaceAnalyzeTask, so they must be set
                // before a task runs.
                PlaceAnalyzeTask.IsLicensed = true;
                PlaceAnalyzeTask.OSMNominatimServer = server.Address;

                Run(library, PlaceType.EventPlace);
                Assert.Equal(3, server.Requests);
                Assert.Equal(new[] { "a", "b" }, FilesOfPlaceOf(library, a, PlaceType.EventPlace));
                Assert.Equal(3, library.Entities.Place.Count(place => place.PlaceType == (long)PlaceType.EventPlace));
                // The event-place pass alone does not mark a file as analyzed; all four are marked
                // only after the local-place pass.
                Assert.False(a.IsPlaceAnalyzed);

                Run(library, PlaceType.LocalPlace);
                // The server answers Munich for a, b and d, whose latitudes are below 49, and
                // Frankfurt for c, so local places split three and one.
                Assert.Equal(new[] { "a", "b", "d" }, FilesOfPlaceOf(library, a, PlaceType.LocalPlace));
                Assert.Equal(new[] { "c" }, FilesOfPlaceOf(library, c, PlaceType.LocalPlace));
                Assert.Equal("Frankfurt", library.Entities.Place.Single(place => place.DisplayName == "Frankfurt" && place.PlaceType == (long)PlaceType.LocalPlace).City);
                Assert.True(new[] { a, b, c, d }.All(file => file.IsPlaceAnalyzed));
            }
        }

        [Fact]
        public void NothingIsAnalyzed_WhenUnlicensedOrWhenTheServerCannotBeReached()
        {
            using (var temp = new Library())
            using (var library = temp.Open())
            {
                var a = temp.AddPhoto(library, "a", 48.0, 11.0);

                PlaceAnalyzeTask.IsLicensed = false;
                using (var server = new NominatimServer())
                {
                    PlaceAnalyzeTask.OSMNominatimServer = server.Address;
                    // Unlicensed, the task reports no work and never contacts the server.
                    Assert.False(Task(PlaceType.EventPlace).AnalyzeNextFiles(action => action(library)));
                    Assert.Equal(0, server.Requests);
                }

                PlaceAnalyzeTask.IsLicensed = true;
                // The port was free a moment ago and nothing listens on it, so the connection
                // fails.
                PlaceAnalyzeTask.OSMNominatimServer = "http://127.0.0.1:" + FreePort();
                // A failed look-up ends the run without creating places or marking the file.
                Assert.False(Task(PlaceType.EventPlace).AnalyzeNextFiles(action => action(library)));
                Assert.Empty(library.Entities.Place.ToList());
                Assert.False(a.IsPlaceAnalyzed);
            }
        }

        private static PlaceAnalyzeTask Task(PlaceType placeType)
        {
            // The first argument is passed as null, and PlaceMatchParameter is used with its
            // defaults.
            return new PlaceAnalyzeTask(null, new PlaceMatchParameter(), placeType);
        }

        private static void Run(MediaLibrary library, PlaceType placeType)
        {
            var task = Task(placeType);
            // Loops until AnalyzeNextFiles returns false; the callback runs the task's action
            // against the test's library.
            while (task.AnalyzeNextFiles(action => action(library)))
            {
            }
        }

        private static string[] FilesOfPlaceOf(MediaLibrary library, File file, PlaceType placeType)
        {
            var entities = library.Entities;
            // Single throws unless the file belongs to exactly one place of that type.
            var placeKey = (from placeFile in entities.PlaceFile
                            join place in entities.Place on placeFile.FKPlace equals place.PKPlace
                            where placeFile.FKFile == file.PKFile && place.PlaceType == (long)placeType
                            select place.PKPlace).Single();
            // Gets every file linked to that place, sorted by name so the comparison does not
            // depend on storage order.
            return (from placeFile in entities.PlaceFile
                    join placed in entities.File on placeFile.FKFile equals placed.PKFile
                    where placeFile.FKPlace == placeKey
                    select placed.FileName).OrderBy(name => name).ToArray();
        }

        private static int FreePort()
        {
            // Port 0 lets the system pick a free port; the listener stops at once so the caller
            // can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// A Nominatim reverse look-up on loopback: positions south of 49° lie in Munich, the others
        /// in Frankfurt.
        /// </summary>
        private sealed class NominatimServer : IDisposable
        {
            private readonly HttpListener listener = new HttpListener();
            private readonly Thread thread;
            private int requests;

            public NominatimServer()
            {
                // HttpListener needs its prefixes to end with a slash.
                Address = "http://127.0.0.1:" + FreePort() + "/";
                listener.Prefixes.Add(Address);
                listener.Start();
                thread = new Thread(Serve) { IsBackground = true };
                thread.Start();
            }

            public string Address { get; private set; }

            public int Requests
            {
                get { return requests; }
            }

            private void Serve()
            {
                // Closing the listener in Dispose makes GetContext throw, and the catches below
                // let the thread end quietly.
                try
                {
                    while (true)
                    {
                        var context = listener.GetContext();
                        // The increment is atomic because the test reads the count from its own
                        // thread.
                        Interlocked.Increment(ref requests);
                        double latitude = double.Parse(context.Request.QueryString["lat"], CultureInfo.InvariantCulture);
                        // Only the latitude decides the city: 48.0, 48.001 and 48.5 give Munich,
                        // and 50.1 gives Frankfurt.
                        string city = latitude < 49 ? "Munich" : "Frankfurt";
                        // The reply carries the display text in result and the city in
                        // addressparts.
                        var body = Encoding.UTF8.GetBytes("<?xml version=\"1.0\"?><reversegeocode><result>" + city + ", Germany</result><addressparts><city>" + city + "</city><country>Germany</country><country_code>de</country_code></addressparts></reversegeocode>");
                        context.Response.ContentType = "text/xml";
                        context.Response.OutputStream.Write(body, 0, body.Length);
                        context.Response.Close();
                    }
                }
                catch (HttpListenerException)
                {
                }
                catch (ObjectDisposedException)
                {
                }
                catch (InvalidOperationException)
                {
                }
            }

            public void Dispose()
            {
                listener.Close();
            }
        }

        /// <summary>
        /// A media library in a new temporary folder, opened on the test's thread.
        /// </summary>
        private sealed class Library : IDisposable, ISimpleIpc
        {
            /// <summary>
            /// Each library gets a fresh folder, so runs never share database files.
            /// </summary>
            private readonly string folder = Path.Combine(Path.GetTempPath(), "placetest-" + Guid.NewGuid().ToString("N"));

            public Library()
            {
                Directory.CreateDirectory(folder);
            }

            /// <summary>
            /// The library gets this object as its IPC channel; it never delivers messages and
            /// drops broadcasts.
            /// </summary>
            public int SenderId
            {
                get { return 1; }
            }

            public event EventHandler<ISimpleIpcEventArgs> MessageReceived
            {
                add { }
                remove { }
            }

            public void Broadcast(SimpleIpcMessage message)
            {
            }

            public MediaLibrary Open()
            {
                // This object is passed as the IPC argument, and the other optional arguments are
                // left off or null.
                return new MediaLibrary(folder, "PlaceTest", false, LibraryFeatures.None, this, null, null, null, null, null, null, true, false);
            }

            public File AddPhoto(MediaLibrary library, string name, double latitude, double longitude)
            {
                // The first photo creates a drive and a \Photos folder, and later photos reuse
                // that folder.
                if (!library.Entities.Folder.Any())
                {
                    var drive = Drive.CreateDrive(0, "C:", true, false);
                    library.Entities.AddToDrive(drive);
                    // The drive is saved before the folder is added, so the folder is created with
                    // the drive's stored key.
                    library.Save(false);
                    library.Entities.AddToFolder(Folder.CreateFolder(0, drive.PKDrive, "\\Photos", 0));
                    library.Save(false);
                }

                var now = DateTime.UtcNow;
                var file = File.CreateFile(0, library.Entities.Folder.First().PKFolder, name, ".jpg", 10, now, now, null, null, null, now);
                file.MediaKind = Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind.Image;
                file.Latitude = latitude;
                file.Longitude = longitude;
                library.Entities.AddToFile(file);
                // Each photo is saved at once, so it exists in the library before the next one is
                // added or the task runs.
                library.Save(true);
                return file;
            }

            public void Dispose()
            {
                try
                {
                    // An IOException while deleting is ignored, so cleanup never fails the test.
                    Directory.Delete(folder, true);
                }
                catch (IOException)
                {
                }
            }
        }
    }
}
