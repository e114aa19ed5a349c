/*
 * Gathers usage statistics about the local media library, playlists, creative projects, the host
 * CPU and play-to devices, and reports them through GAnalyticsHelper.TrackCustomData.
 * StartCollection, called on the lazily created singleton, first hooks PlayToModel.DevicesChanged
 * so that every remote device seen is queued in the GANewDevices setting unless GACollectedDevices
 * already holds it. On a first run it reports only the product name and stamps
 * GALastDataCollectTime. Later runs return if the stamp parses and is under 30 days old; otherwise
 * a 10-second background DispatcherTimer starts DataCollectionThread. That thread submits library
 * queries, queues the host CPU, reports and moves every queued device name, and then restamps the
 * time.
 */
using Ellemex.Framework.MediaLibrary;
using Ellemex.License;
using Ellemex.MediaLibrary;
using Ellemex.SmartMobileMediaLibrary;
using Ellemex.SmartMobileMediaLibrary.FileScanner;
using Ellemex.SmartMobileMediaLibrary.FileScanner.AutoAddWatch;
using Elnolin.Sdk.DataModel;
using Elnolin.Sdk.Helper;
using System;
using System.Globalization;
using System.IO;
using System.Management;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Elnolin.Collections;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using System.Linq;

namespace Elnolin.Helper
{
    public class UserDataHelper
    {
        /// <summary>
        /// Created on the first read of Instance.
        /// </summary>
        private static UserDataHelper instance;
        /// <summary>
        /// Set once by Timer_Callback and cleared only by StopCollection, so at most one collection
        /// thread per instance is started by the timer.
        /// </summary>
        private Thread _thread;
        /// <summary>
        /// Delays the worker start after StartCollection; it is set to null once it has fired or
        /// been stopped.
        /// </summary>
        private DispatcherTimer _timer;
        /// <summary>
        /// Counts StartCollection calls that get past the date checks; only the call that brings it
        /// to 1 creates the timer, so later calls never schedule another collection, even after
        /// StopCollection.
        /// </summary>
        private long refStartup;

        public static UserDataHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new UserDataHelper();
                }
                return instance;
            }
        }

        public void StartCollection()
        {
            // Returning here also means the DevicesChanged hook below is never installed.
            if (!GAnalyticsHelper.CanCollectData)
                return;
            DateTime date;
            // The read serves as a probe: if reading the setting throws, the catch overwrites it
            // with the current time, and that fresh stamp makes the 30-day check below return.
            try
            {
                System.Diagnostics.Trace.TraceInformation(Properties.Settings.Default.GALastDataCollectTime);
            }
            catch (Exception ex)
            {
                Ellemex.Framework.MediaLibrary.Helper.MHStackTrace.Instance.Trace(ex);
                Properties.Settings.Default.GALastDataCollectTime =
                    DateTime.Now.ToString(CultureInfo.InvariantCulture);
                Properties.Settings.Default.Save();
            }

            // Plain assignment replaces any earlier handler. Each remote device becomes
            // "PlayTo\Receiver\<name>", using ModelDescription or else Name; for example, an empty
            // ModelDescription and a Name of "TV" give "PlayTo\Receiver\TV". Each entry is queued
            // and saved only once.
            PlayToModel.Instance.DevicesChanged = () =>
            {
                foreach (PlayToDeviceItem item in PlayToModel.Instance.Items)
                {
                    if (!item.IsLocal)
                    {
                        string type = "Receiver";
                        string name = item.ModelDescription;
                        if (string.IsNullOrEmpty(name))
                            name = item.Name ?? string.Empty;
                        string actionName = string.Format(CultureInfo.CurrentCulture, "{0}\\{1}\\{2}", "PlayTo",
                            type, name);
                        if (Properties.Settings.Default.GANewDevices == null)
                        {
                            Properties.Settings.Default.GANewDevices = new System.Collections.Specialized.StringCollection();
                            Properties.Settings.Default.Save();
                        }
                        if (Properties.Settings.Default.GACollectedDevices == null || !Properties.Settings.Default.GACollectedDevices.Contains(actionName))
                        {
                            if (!Properties.Settings.Default.GANewDevices.Contains(actionName))
                            {
                                Properties.Settings.Default.GANewDevices.Add(actionName);
                                Properties.Settings.Default.Save();
                            }
                        }
                    }
                }
            };
            // An empty stamp means no earlier collection: only the product name is sent and the
            // stamp is set to now, so the full collection waits for a start at least 30 days
            // later.
            if (string.IsNullOrEmpty(Properties.Settings.Default.GALastDataCollectTime))
            {
                IApplicationLicense license = null;
                try
                {
                    license = Global.CheckAndInitLicense(App.AppId);
                    if (license != null)
                    {
                        string productName = license.GetProductName();
                        if (!string.IsNullOrEmpty(productName))
                        {
                            // Replaces the text "2014" with "2015" in the product name before it
                            // is reported.
                            productName = productName.Replace("2014", "2015");
                        }
                        GAnalyticsHelper.TrackCustomData(CustomDimension.ProductName, productName);
                    }
                }
                catch (Exception ex)
                {
                    // The license is disposed only when something fails; the stamp below is
                    // written whether or not the product name was sent.
                    if (license != null)
                    {
                        license.Dispose();
                        license = null;
                    }
                    System.Diagnostics.Trace.TraceWarning("Get product name failed:" + ex.Message);
                }
                Properties.Settings.Default.GALastDataCollectTime =
                    DateTime.Now.ToString(CultureInfo.InvariantCulture);
                Properties.Settings.Default.Save();
                return;
            }
            else if (DateTime.TryParse(Properties.Settings.Default.GALastDataCollectTime, CultureInfo.InvariantCulture, DateTimeStyles.None, out date) && DateTime.Now - TimeSpan.FromDays(30) < date)
            {
                // Returns when the stamp parses under the invariant culture and lies within the
                // last 30 days (10 days ago returns, 31 days ago continues); a stamp that cannot
                // be parsed falls through and collection goes ahead.
                return;
            }

            // The atomic increment makes sure concurrent callers create only one timer.
            if (Interlocked.Increment(ref refStartup) == 1)
            {
                // Because the timer is bound to the application dispatcher at background priority,
                // Timer_Callback runs on that dispatcher's thread about 10 seconds later;
                // Application.Current must exist here.
                _timer = new DispatcherTimer(TimeSpan.FromSeconds(10), DispatcherPriority.Background,
                    Timer_Callback,
                    Application.Current.Dispatcher);
                _timer.Start();
            }
        }

        /// <summary>
        /// Stopping and clearing the timer makes it fire once; the worker thread is started only if
        /// none exists yet.
        /// </summary>
        private void Timer_Callback(object sender, EventArgs e)
        {
            if(_timer != null)
            {
                _timer.Stop();
                _timer = null;
            }

            if (_thread == null)
            {
                _thread = new Thread(DataCollectionThread);
                _thread.Start();
            }
        }

        /// <summary>
        /// Clears both fields, but refStartup stays incremented, so a later StartCollection on this
        /// instance will not schedule collection again.
        /// </summary>
        public void StopCollection()
        {
            if (_timer != null)
            {
                _timer.Stop();
                _timer = null;
            }

            if(_thread != null)
            {
                // Thread.Abort raises a ThreadAbortException inside DataCollectionThread wherever
                // it currently is.
                _thread.Abort();
                _thread = null;
            }
        }

        /// <summary>
        /// Runs on its own thread. It repeats the product-name report from the first-run path, then
        /// submits the statistics queries and finishes with device reporting and the timestamp.
        /// </summary>
        private void DataCollectionThread()
        {
            //Product name
            IApplicationLicense license = null;
            try
            {
                license = Global.CheckAndInitLicense(App.AppId);
                if(license != null)
                {
                    string productName = license.GetProductName();
                    if (!string.IsNullOrEmpty(productName))
                    {
                        productName = productName.Replace("2014", "2015");
                    }
                    GAnalyticsHelper.TrackCustomData(CustomDimension.ProductName, productName);
                }
            }
            catch(Exception ex)
            {
                if (license != null)
                {
                    license.Dispose();
                    license = null;
                }
                System.Diagnostics.Trace.TraceWarning("Get product name failed:" + ex.Message);
            }

            //Total counts of Photos...
            MediaLibraries.LocalLibrary.BeginInvoke((mediaLibrary) =>
            {
                try
                {
                    { //Photo
                        // The kind is turned into a string once, outside the predicate, because
                        // files store their kind in MediaKindString.
                        string kindPicture = MediaKind.Picture.ToString();
                        int photoCount = mediaLibrary.Entities.File.Count(f =>
                            f.MediaKindString == kindPicture);
                        GAnalyticsHelper.TrackCustomData(CustomDimension.PhotoCount, photoCount);
                    }
                    { //Video
                        string kindVideo = MediaKind.Video.ToString();
                        int videoCount = mediaLibrary.Entities.File.Count(f =>
                            f.MediaKindString == kindVideo);
                        GAnalyticsHelper.TrackCustomData(CustomDimension.VideoCount, videoCount);
                    }
                    { //Music
                        string kindMusic = MediaKind.Music.ToString();
                        int musicCount = mediaLibrary.Entities.File.Count(f =>
                            f.MediaKindString == kindMusic);
                        GAnalyticsHelper.TrackCustomData(CustomDimension.MusicCount, musicCount);
                    }
                }
                catch (Exception ex)
                {
                    Ellemex.Framework.MediaLibrary.Helper.MHStackTrace.Instance.Trace(ex);
                }
            });

            Thread.Sleep(200);
            MediaLibraries.LocalLibrary.BeginInvoke((mediaLibrary) =>
            {
                try
                {
                    string kindVideo = MediaKind.Video.ToString();
                    // Durations are compared with TimeSpan ticks (100 ns units), for example two
                    // minutes = 1,200,000,000 ticks, and each band uses strict < and > bounds.
                    long twoMinutes = TimeSpan.FromMinutes(2).Ticks;
                    long fiveMinutes = TimeSpan.FromMinutes(5).Ticks;
                    long fifteenMinutes = TimeSpan.FromMinutes(15).Ticks;
                    long sixtyMinutes = TimeSpan.FromMinutes(60).Ticks;

                    GAnalyticsHelper.TrackCustomData(CustomDimension.VideoLengthlessTwoMinutes, mediaLibrary.Entities.File.Count(f =>
                        f.MediaKindString == kindVideo && f.Duration < twoMinutes));
                    GAnalyticsHelper.TrackCustomData(CustomDimension.VideoLengthTwoToFiveMinutes, mediaLibrary.Entities.File.Count(f =>
                        f.MediaKindString == kindVideo && f.Duration > twoMinutes && f.Duration < fiveMinutes));
                    GAnalyticsHelper.TrackCustomData(CustomDimension.VideoLengthFiveToFifteenMinutes, mediaLibrary.Entities.File.Count(f =>
                        f.MediaKindString == kindVideo && f.Duration > fiveMinutes && f.Duration < fifteenMinutes));
                    GAnalyticsHelper.TrackCustomData(CustomDimension.VideoLengthFifteenToSixtyMinutes, mediaLibrary.Entities.File.Count(f =>
                        f.MediaKindString == kindVideo && f.Duration > fifteenMinutes && f.Duration < sixtyMinutes));
                    GAnalyticsHelper.TrackCustomData(CustomDimension.VideoLengthMoreSixtyMinutes, mediaLibrary.Entities.File.Count(f =>
                        f.MediaKindString == kindVideo && f.Duration > sixtyMinutes));
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.TraceWarning(ex.StackTrace);
                }
            });
            Thread.Sleep(200);
            MediaLibraries.LocalLibrary.BeginInvoke((mediaLibrary) =>
            {
                try
                {
                    // The personal total adds playlists of type 2 or 4 to smart albums other than
                    // DisLikes and Genres; the custom total below adds type 0 or 3 playlists to
                    // the same smart album count, so those albums appear in both totals.
                    int playlistsCount = mediaLibrary.Entities.Playlist.Count(pl => pl.TypeAsNumber == 2 || pl.TypeAsNumber == 4);
                    int sPlaylistsCount = mediaLibrary.Entities.SmartAlbum.Count(spl => spl.AlbumType != (int)SmartAlbumType.DisLikes && spl.AlbumType != (int)SmartAlbumType.Genres);
                    GAnalyticsHelper.TrackCustomData(CustomDimension.PlaylistPersonalCount, playlistsCount + sPlaylistsCount);
                    int playlistsCount2 = mediaLibrary.Entities.Playlist.Count(pl => pl.TypeAsNumber == 0 || pl.TypeAsNumber == 3);
                    GAnalyticsHelper.TrackCustomData(CustomDimension.PlaylistCustomCount, playlistsCount2 + sPlaylistsCount);
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.TraceWarning(ex.StackTrace);
                }
            });


            Thread.Sleep(200);
            MediaLibraries.LocalLibrary.BeginInvoke((mediaLibrary) =>
            {
                try
                {
                    { //Named People
                        // Only people who have a non-empty name are counted.
                        int personCount = mediaLibrary.Entities.Person2.Count(p =>
                            !string.IsNullOrEmpty(p.PersonName));
                        GAnalyticsHelper.TrackCustomData(CustomDimension.PeopleInAlbumCount, personCount);
                    }
                    { //Tags
                        // Only user tags and face tags are counted; other tag types are left out.
                        int tagCount = mediaLibrary.Entities.Tag.Count(tag =>
                            tag.TagType == (int)MediaTagType.UserTag ||
                            tag.TagType == (int)MediaTagType.FaceTag);
                        GAnalyticsHelper.TrackCustomData(CustomDimension.TagCount, tagCount);
                    }
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.TraceWarning(ex.StackTrace);
                }
            });

            Thread.Sleep(200);
            MediaLibraries.LocalLibrary.BeginInvoke((mediaLibrary) =>
            {
                try
                {
                    { //Slide Show
                        int slideShowCount = mediaLibrary.Entities.Slideshow.Count(ss => ss.Kind == (int)MediaSlideshowKind.File);
                        GAnalyticsHelper.TrackCustomData(CustomDimension.SlideShowCount, slideShowCount);
                    }
                    // Mosaic slideshows are reported as collages, separately from the File-kind
                    // slideshows counted above.
                    var collageItemCount = mediaLibrary.Entities.Slideshow.Where(ss => ss.Kind == (int)MediaSlideshowKind.Mosaic).ToList().Count;
                    GAnalyticsHelper.TrackCustomData(CustomDimension.CollageCount, collageItemCount);
                    // These three project counts come from CommonSettings, not from the media
                    // library.
                    GAnalyticsHelper.TrackCustomData(CustomDimension.PhotoBookCount, Sdk.Properties.CommonSettings.Instance.PhotobookCount);
                    GAnalyticsHelper.TrackCustomData(CustomDimension.CalendarCount, Sdk.Properties.CommonSettings.Instance.CalendarCount);
                    GAnalyticsHelper.TrackCustomData(CustomDimension.GreetingCardCount, Sdk.Properties.CommonSettings.Instance.GreetingCardCount);
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.TraceWarning(ex.StackTrace);
                }
            });

            try
            {
                // Reads the first Win32_Processor instance through WMI and builds
                // "Host\<Manufacturer>\<Name>", which is queued in the same way as play-to
                // devices. If either property has a null Value, ToString throws and control jumps
                // to the catch, skipping device reporting and the timestamp.
                var wmiPath = new ManagementClass("Win32_Processor");
                var queryCollection = wmiPath.GetInstances();
                if (queryCollection != null)
                {
                    var firstOrDefault = queryCollection.OfType<ManagementObject>().FirstOrDefault();
                    if (firstOrDefault != null)
                    {
                        string cpuManufacturer = string.Empty;
                        string name = string.Empty;
                        foreach (PropertyData properity in firstOrDefault.Properties)
                        {
                            if (properity.Name == "Manufacturer")
                            {
                                cpuManufacturer = properity.Value.ToString();
                            }
                            if (properity.Name == "Name")
                            {
                                name = properity.Value.ToString();
                            }
                        }

                        string actionName = string.Format(CultureInfo.CurrentCulture, "{0}\\{1}\\{2}", "Host", cpuManufacturer, name);
                        if (Properties.Settings.Default.GANewDevices == null)
                        {
                            Properties.Settings.Default.GANewDevices = new System.Collections.Specialized.StringCollection();
                            Properties.Settings.Default.Save();
                        }
                        if (Properties.Settings.Default.GACollectedDevices == null || !Properties.Settings.Default.GACollectedDevices.Contains(actionName))
                        {
                            if (!Properties.Settings.Default.GANewDevices.Contains(actionName))
                            {
                                Properties.Settings.Default.GANewDevices.Add(actionName);
                                Properties.Settings.Default.Save();
                            }
                        }
                    }
                }

                // Each queued name is sent as a Device dimension and added to GACollectedDevices,
                // then the queue is cleared and saved, so a device name is reported in only one
                // run.
                if (Properties.Settings.Default.GANewDevices != null)
                {
                    if (Properties.Settings.Default.GACollectedDevices == null)
                    {
                        Properties.Settings.Default.GACollectedDevices = new System.Collections.Specialized.StringCollection();
                        Properties.Settings.Default.Save();
                    }
                    foreach (string item in Properties.Settings.Default.GANewDevices)
                    {
                        GAnalyticsHelper.TrackCustomData(CustomDimension.Device, item);
                        Properties.Settings.Default.GACollectedDevices.Add(item);
                    }
                    Properties.Settings.Default.GANewDevices.Clear();
                    Properties.Settings.Default.Save();
                }

                // The stamp is reached only if nothing above threw inside this try; otherwise the
                // old stamp stays and the next start collects again.
                Properties.Settings.Default.GALastDataCollectTime = DateTime.Now.ToString(CultureInfo.InvariantCulture);
                Properties.Settings.Default.Save();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceWarning(ex.StackTrace);
            }
        }
    }
}
