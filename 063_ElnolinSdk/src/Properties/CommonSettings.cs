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
        private int deviceChunkSize = 64;
        private bool isMulticoreSupport = true;
        private PlaceMatchParameter placeMatchParameter = new PlaceMatchParameter();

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

        public bool IsMulticoreSupport
        {
            get { return isMulticoreSupport; }
            set { Set(ref isMulticoreSupport, value, nameof(IsMulticoreSupport)); }
        }

        /// <summary>
        /// How close positions must be for the place analysis to count them as one place.
        /// </summary>
        public PlaceMatchParameter PlaceMatchParameter
        {
            get { return placeMatchParameter; }
            set { Set(ref placeMatchParameter, value ?? new PlaceMatchParameter(), nameof(PlaceMatchParameter)); }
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
