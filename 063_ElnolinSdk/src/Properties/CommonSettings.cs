using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;

using Ellemex.FileScannerLib;

namespace Elnolin.Sdk.Properties
{
    /// <summary>
    /// Settings that the hub, MiniHub and the plug-ins share, kept as XML in the user's roaming
    /// application data folder. Every public read/write property is written on Save and read back
    /// when the instance is first used.
    /// </summary>
    public class CommonSettings : INotifyPropertyChanged
    {
        private const string FileName = "CommonSettings.xml";

        private static readonly object syncRoot = new object();
        private static CommonSettings instance;

        private string syncEventName = string.Empty;
        private int maximumFileCountWithoutDialog = 100;
        private string biuClientName = string.Empty;
        private bool isShowBalloonForFolder = true;
        private bool isGetTVShowInformation = true;
        private bool isGetMovieInformation = true;
        private string appFolderFiltering = string.Empty;
        private bool isAutoWatchFolder = true;
        private int scanOneDriveOfflineFile;
        private List<string> oneDriveOnlineScanTaskUnfinishedFolders = new List<string>();
        private string oneDriveRefreshToken = string.Empty;
        private int libraryChunkSize = 64;
        private bool isShowExternalPlaylists = true;
        private bool isTimelineSortAscending;
        private bool showStackTraceDialog;
        private int deviceChunkSize = 64;
        private Elnolin.Sdk.ViewModels.DLNADeviceType dlnaCurrentDeviceType = Elnolin.Sdk.ViewModels.DLNADeviceType.Unknown;
        private bool isM3UPlaylist;
        private bool isMulticoreSupport = true;
        private int faceDetectProcessCount = 64;
        private bool startFaceScan;
        private bool stopFaceScan;
        private bool sseCheck;
        private bool sse4Support;
        private double minMatchedScore = 0.8;
        private double minMatchedScore2 = 0.85;
        private double minConfirmedScore = 0.9;
        private bool isFaceInstructionDisplayed;
        private PlaceMatchParameter placeMatchParameter = new PlaceMatchParameter();
        private List<string> musicPlaylistFiles = new List<string>();
        private int photobookCount;
        private int calendarCount;
        private int greetingCardCount;

        public event PropertyChangedEventHandler PropertyChanged;

        public static CommonSettings Instance
        {
            get
            {
                lock (syncRoot)
                {
                    return instance ?? (instance = Load());
                }
            }
        }

        private static string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Ellemex", "MediaHub", FileName);

        public string SyncEventName
        {
            get { return syncEventName; }
            set { Set(ref syncEventName, value, nameof(SyncEventName)); }
        }

        public int MaximumFileCountWithoutDialog
        {
            get { return maximumFileCountWithoutDialog; }
            set { Set(ref maximumFileCountWithoutDialog, value, nameof(MaximumFileCountWithoutDialog)); }
        }

        public string BIUClientName
        {
            get { return biuClientName; }
            set { Set(ref biuClientName, value, nameof(BIUClientName)); }
        }

        public bool IsShowBalloonForFolder
        {
            get { return isShowBalloonForFolder; }
            set { Set(ref isShowBalloonForFolder, value, nameof(IsShowBalloonForFolder)); }
        }

        public bool IsGetTVShowInformation
        {
            get { return isGetTVShowInformation; }
            set { Set(ref isGetTVShowInformation, value, nameof(IsGetTVShowInformation)); }
        }

        public bool IsGetMovieInformation
        {
            get { return isGetMovieInformation; }
            set { Set(ref isGetMovieInformation, value, nameof(IsGetMovieInformation)); }
        }

        public string AppFolderFiltering
        {
            get { return appFolderFiltering; }
            set { Set(ref appFolderFiltering, value, nameof(AppFolderFiltering)); }
        }

        public bool IsAutoWatchFolder
        {
            get { return isAutoWatchFolder; }
            set { Set(ref isAutoWatchFolder, value, nameof(IsAutoWatchFolder)); }
        }

        /// <summary>
        /// Whether the playlists of other players (Windows Media Player, iTunes) are listed.
        /// </summary>
        public bool IsShowExternalPlaylists
        {
            get { return isShowExternalPlaylists; }
            set { Set(ref isShowExternalPlaylists, value, nameof(IsShowExternalPlaylists)); }
        }

        /// <summary>
        /// Whether the timelines show the oldest items first.
        /// </summary>
        public bool IsTimelineSortAscending
        {
            get { return isTimelineSortAscending; }
            set { Set(ref isTimelineSortAscending, value, nameof(IsTimelineSortAscending)); }
        }

        /// <summary>
        /// Whether an unhandled error shows its stack trace in a dialog before the program ends.
        /// </summary>
        public bool ShowStackTraceDialog
        {
            get { return showStackTraceDialog; }
            set { Set(ref showStackTraceDialog, value, nameof(ShowStackTraceDialog)); }
        }

        /// <summary>
        /// Whether the online-only files of OneDrive folders are scanned: 0 not asked yet, 1 yes, -1 no.
        /// </summary>
        public int ScanOneDriveOfflineFile
        {
            get { return scanOneDriveOfflineFile; }
            set { Set(ref scanOneDriveOfflineFile, value, nameof(ScanOneDriveOfflineFile)); }
        }

        /// <summary>
        /// The OneDrive folders whose online scan has not finished yet.
        /// </summary>
        public List<string> OneDriveOnlineScanTaskUnfinishedFolders
        {
            get { return oneDriveOnlineScanTaskUnfinishedFolders; }
            set { Set(ref oneDriveOnlineScanTaskUnfinishedFolders, value ?? new List<string>(), nameof(OneDriveOnlineScanTaskUnfinishedFolders)); }
        }

        public string OneDriveRefreshToken
        {
            get { return oneDriveRefreshToken; }
            set { Set(ref oneDriveRefreshToken, value, nameof(OneDriveRefreshToken)); }
        }

        /// <summary>
        /// How many library items a thumbnail extraction task takes at a time.
        /// </summary>
        public int LibraryChunkSize
        {
            get { return libraryChunkSize; }
            set { Set(ref libraryChunkSize, value, nameof(LibraryChunkSize)); }
        }

        /// <summary>
        /// How many items of a device a thumbnail extraction task takes at a time.
        /// </summary>
        public int DeviceChunkSize
        {
            get { return deviceChunkSize; }
            set { Set(ref deviceChunkSize, value, nameof(DeviceChunkSize)); }
        }

        /// <summary>
        /// The kind of the play-to (DLNA) device chosen last; Unknown while none is.
        /// </summary>
        public Elnolin.Sdk.ViewModels.DLNADeviceType DLNACurrentDeviceType
        {
            get { return dlnaCurrentDeviceType; }
            set { Set(ref dlnaCurrentDeviceType, value, nameof(DLNACurrentDeviceType)); }
        }

        /// <summary>
        /// Whether media go to the play-to device as an M3U playlist.
        /// </summary>
        public bool IsM3UPlaylist
        {
            get { return isM3UPlaylist; }
            set { Set(ref isM3UPlaylist, value, nameof(IsM3UPlaylist)); }
        }

        public bool IsMulticoreSupport
        {
            get { return isMulticoreSupport; }
            set { Set(ref isMulticoreSupport, value, nameof(IsMulticoreSupport)); }
        }

        /// <summary>
        /// How many photos the face detection takes per pass.
        /// </summary>
        public int FaceDetectProcessCount
        {
            get { return faceDetectProcessCount; }
            set { Set(ref faceDetectProcessCount, value, nameof(FaceDetectProcessCount)); }
        }

        /// <summary>
        /// Set when a face scan starts; StopFaceScan is set when it has ended.
        /// </summary>
        public bool StartFaceScan
        {
            get { return startFaceScan; }
            set { Set(ref startFaceScan, value, nameof(StartFaceScan)); }
        }

        public bool StopFaceScan
        {
            get { return stopFaceScan; }
            set { Set(ref stopFaceScan, value, nameof(StopFaceScan)); }
        }

        /// <summary>
        /// Whether the processor was checked for SSE4 (the face engine needs it); SSE4Support keeps the answer.
        /// </summary>
        public bool SSECheck
        {
            get { return sseCheck; }
            set { Set(ref sseCheck, value, nameof(SSECheck)); }
        }

        public bool SSE4Support
        {
            get { return sse4Support; }
            set { Set(ref sse4Support, value, nameof(SSE4Support)); }
        }

        /// <summary>
        /// Face match scores (0 to 1): a face below MinMatchedScore matches no one, one at or above
        /// MinMatchedScore2 is a suggested match and one at or above MinConfirmedScore is taken as the person.
        /// </summary>
        public double MinMatchedScore
        {
            get { return minMatchedScore; }
            set { Set(ref minMatchedScore, value, nameof(MinMatchedScore)); }
        }

        public double MinMatchedScore2
        {
            get { return minMatchedScore2; }
            set { Set(ref minMatchedScore2, value, nameof(MinMatchedScore2)); }
        }

        public double MinConfirmedScore
        {
            get { return minConfirmedScore; }
            set { Set(ref minConfirmedScore, value, nameof(MinConfirmedScore)); }
        }

        public bool IsFaceInstructionDisplayed
        {
            get { return isFaceInstructionDisplayed; }
            set { Set(ref isFaceInstructionDisplayed, value, nameof(IsFaceInstructionDisplayed)); }
        }

        /// <summary>
        /// How close positions must be for the place analysis to count them as one place.
        /// </summary>
        public PlaceMatchParameter PlaceMatchParameter
        {
            get { return placeMatchParameter; }
            set { Set(ref placeMatchParameter, value ?? new PlaceMatchParameter(), nameof(PlaceMatchParameter)); }
        }

        /// <summary>
        /// Playlist files that were played without being imported (neither watched nor added to the
        /// library); an import that adds one to the library takes it out again.
        /// </summary>
        public List<string> MusicPlaylistFiles
        {
            get { return musicPlaylistFiles; }
            set { Set(ref musicPlaylistFiles, value ?? new List<string>(), nameof(MusicPlaylistFiles)); }
        }

        /// <summary>
        /// How many photo books, calendars and greeting cards were made (the usage statistics
        /// report them).
        /// </summary>
        public int PhotobookCount
        {
            get { return photobookCount; }
            set { Set(ref photobookCount, value, nameof(PhotobookCount)); }
        }

        public int CalendarCount
        {
            get { return calendarCount; }
            set { Set(ref calendarCount, value, nameof(CalendarCount)); }
        }

        public int GreetingCardCount
        {
            get { return greetingCardCount; }
            set { Set(ref greetingCardCount, value, nameof(GreetingCardCount)); }
        }

        public void Save()
        {
            lock (syncRoot)
            {
                try
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                    using (var stream = File.Create(FilePath))
                    {
                        new XmlSerializer(typeof(CommonSettings)).Serialize(stream, this);
                    }
                }
                catch (Exception e)
                {
                    Trace.TraceError("CommonSettings.Save: " + e.Message);
                }
            }
        }

        private static CommonSettings Load()
        {
            try
            {
                if (File.Exists(FilePath))
                {
                    using (var stream = File.OpenRead(FilePath))
                    {
                        return (CommonSettings)new XmlSerializer(typeof(CommonSettings)).Deserialize(stream);
                    }
                }
            }
            catch (Exception e)
            {
                // A damaged file starts over with the defaults.
                Trace.TraceError("CommonSettings.Load: " + e.Message);
            }

            return new CommonSettings();
        }

        private void Set<T>(ref T field, T value, string propertyName)
        {
            if (Equals(field, value))
            {
                return;
            }

            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
