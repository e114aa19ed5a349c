using System;
using System.Diagnostics;
using System.IO;
using System.Windows;

namespace SelleVan.Common
{
    public static class AppData
    {
        private const string AppFolder = @"Ellemex\Ellemex 2028\Ellemex Vision";

        private const string Ellemex2019AppFolder = @"Ellemex\Ellemex 2019\Ellemex Vision";

        private const string CacheFolder = "Cache";

        private const string RenderedFolder = "Rendered Files";

        private const string DebugFolder = "Debug";

        private const string GraphicObjectCacheFolder = @"GraphicObjectCache";

        private const string WaveformCache = @"WaveformCache";

        private const string EffectsFolder = @"Effect";

        private const string EllemexDebugFolder = @"Ellemex_Debug";

        private static string sysAppDataFolder;

        private static string sysTempFolder;

        private static string sysLocalDataFolder;

        private static string sysMyDocuments;

        private static string ApplicationModulePath;

        private static string _appDataFolder;

        private static string _ellemex2019appDataFolder;

        private static string _ellemex10AppDataFolder;

        private static string _appDataCacheFolder;

        private static string _ellemex2019DataCacheFolder;

        private static string _appDataRenderFolder;

        private static string _appDataDebugFolder;

        private static string _appGraphicObjectCacheFolder;

        private static string _waveformCacheFolder;

        private static string _effectsConfigFolder;

        private static string _databaseFilePath;

        private static string _appCustomEffectFolder;

        private static string _appCustomTextFolder;



        public const string CacheFileExtension = ".cache";

        public const string ThumbnailCacheExtension = "thmb";

        private const string DatabaseName = @"localstorage.db";

        private const string CustomEffectFolder = @"EllemexVideo\My Effects";

        private const string CustomTextFolder = @"EllemexVideo\My Texts";

        public const string NVFileExtension = ".nvc";

        static AppData()
        {
            sysAppDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            sysTempFolder = Environment.GetEnvironmentVariable("TEMP");
            sysLocalDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            sysMyDocuments = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            ApplicationModulePath = Process.GetCurrentProcess().MainModule.FileName.Remove(Process.GetCurrentProcess().MainModule.FileName.LastIndexOf('\\'));

            _appDataFolder = string.Empty;
			_ellemex2019appDataFolder = string.Empty;
			_ellemex10AppDataFolder = string.Empty;
            _appDataCacheFolder = string.Empty;
			_ellemex2019DataCacheFolder = string.Empty;
            _appDataRenderFolder = string.Empty;
            _appDataDebugFolder = string.Empty;
            _appGraphicObjectCacheFolder = string.Empty;
            _waveformCacheFolder = string.Empty;
            _effectsConfigFolder = string.Empty;
            _databaseFilePath = string.Empty;
            _appCustomEffectFolder = string.Empty;
            _appCustomTextFolder = string.Empty;

            try
            {
                _appDataFolder = Path.Combine(sysAppDataFolder, AppFolder);
                _ellemex2019appDataFolder = Path.Combine(sysAppDataFolder, Ellemex2019AppFolder);
				_appDataCacheFolder = Path.Combine(sysLocalDataFolder, AppFolder, CacheFolder);
				_ellemex2019DataCacheFolder = Path.Combine(sysLocalDataFolder, Ellemex2019AppFolder, CacheFolder);
                _appDataRenderFolder = Path.Combine(sysLocalDataFolder, AppFolder, RenderedFolder);
                _appDataDebugFolder = Path.Combine(_appDataFolder, DebugFolder);
                _appGraphicObjectCacheFolder = Path.Combine(_appDataCacheFolder, GraphicObjectCacheFolder);
                _waveformCacheFolder = Path.Combine(_appDataCacheFolder, WaveformCache);
                _effectsConfigFolder = Path.Combine(ApplicationModulePath, EffectsFolder);
                _databaseFilePath = Path.Combine(_appDataCacheFolder, DatabaseName);
                _appCustomEffectFolder = Path.Combine(sysMyDocuments, CustomEffectFolder);
                _appCustomTextFolder = Path.Combine(sysMyDocuments, CustomTextFolder);

                if (!Directory.Exists(AppCustomTextFolder))
                {
                    Directory.CreateDirectory(AppCustomTextFolder);
                }
				if (!Directory.Exists(AppCustomTextFolder +"\\Thumbnails"))
                {
                    Directory.CreateDirectory(AppCustomTextFolder + "\\Thumbnails");
                }                
                if (!Directory.Exists(AppDataCacheFolder))
                {
                    Directory.CreateDirectory(AppDataCacheFolder);
                }
                if (!Directory.Exists(AppGraphicObjectCacheFolder))
                {
                    Directory.CreateDirectory(AppGraphicObjectCacheFolder);
                }

            }
            catch (ArgumentException)
            {
                //ignore invalid path format
            }
            catch (IOException)
            {
                //ignore invalid path format
            }

#if DEBUG
            if (!Directory.Exists(AppDataDebugFolder))
            {
                Directory.CreateDirectory(AppDataDebugFolder);
            }
#endif            
        }

        /// <summary>
        /// Clean all temp files.
        /// </summary>
        public static void CleanAll()
        {
            if (Directory.Exists(AppTempFolder))
            {
                try
                {
                    foreach (string fileName in Directory.GetFiles(AppTempFolder))
                    {
                        File.Delete(fileName);
                    }
                }
                catch (ArgumentException)
                {
                    // ignore invalid path format
                }
                catch (IOException)
                {
                    // ignore file in use
                }
                catch (NotSupportedException)
                {
                    // ignore invalid path format
                }
                catch (UnauthorizedAccessException)
                {
                    // ignore 
                }
            }
        }

        /// <summary>
        /// Gets the application data folder path.
        /// </summary>
        public static string AppDataFolder
        {
            get { return _appDataFolder; }
            set { _appDataFolder = value; }
        }

		/// <summary>
		/// Gets the Ellemex ApplicationData folder path.
		/// </summary>
		public static string Ellemex2019AppDataFolder
		{
			get { return _ellemex2019appDataFolder; }
		}

        /// <summary>
        /// Gets the application temporary folder path.
        /// </summary>
        public static string AppTempFolder
        {
            get 
            {
                string cachePath = Path.Combine(AppSolution.Configuration.Editing.TemporaryFilePath, "NV_Cache");
                if (!Directory.Exists(cachePath))
                {
                    Directory.CreateDirectory(cachePath);
                }
                return cachePath;
            }
        }

        /// <summary>
        /// Gets the application data cache folder path.
        /// </summary>
        public static string AppDataCacheFolder
        {
            get { return _appDataCacheFolder; }
        }

        /// <summary>
        /// Gets the default cache folder of the segmentation (VOS) masks, under the cache folder.
        /// </summary>
        public static string AppVOSCacheFoloer
        {
            get { return Path.Combine(_appDataCacheFolder, "VOS"); }
        }

		/// <summary>
		/// Gets the Ellemex ApplicationData cache folder path.
		/// </summary>
		public static string Ellemex2019DataCacheFolder
		{
			get { return _ellemex2019DataCacheFolder; }
		}

        /// <summary>
        /// Gets the application data render folder path.
        /// </summary>
        public static string AppDataRenderedFolder
        {
            get { return _appDataRenderFolder; }
        }

        /// <summary>
        /// Gets the application data debug folder path.
        /// </summary>
        public static string AppDataDebugFolder
        {
            get { return _appDataDebugFolder; }
        }

        /// <summary>
        /// Gets the application graphic object cache folder path.
        /// </summary>
        public static string AppGraphicObjectCacheFolder
        {
            get { return _appGraphicObjectCacheFolder; }
        }

        /// <summary>
        /// Gets the waveform cache folder path.
        /// </summary>
        public static string WaveformCacheFolder
        {
            get { return _waveformCacheFolder; }
        }

        /// <summary>
        /// Gets the effects configuration folder path.
        /// </summary>
        public static string EffectsConfigFolder
        {
            get { return _effectsConfigFolder; }
        }

        /// <summary>
        /// Gets the user's debug folder path.
        /// </summary>
        public static string EditingDebugFolder
        {
            get { return Path.Combine(sysAppDataFolder, EllemexDebugFolder); }
        }


        /// <summary>
        /// Gets the app custom effect folder
        /// </summary>
        public static string AppCustomEffectFolder
        {
            get { return _appCustomEffectFolder; }
        }

        /// <summary>
        /// Gets the app custom text folder
        /// </summary>
        public static string AppCustomTextFolder
        {
            get { return _appCustomTextFolder; }
        }

        /// <summary>
        /// Gets the WlmmExtents.xml stream.
        /// </summary>
        public static Stream WlmmAdvanceExtentsStream
        {
            get
            {
                try
                {
                    return Application.GetResourceStream(new Uri("pack://application:,,,/NVResources;component/Configure/WlmmExtents.xml")).Stream;
                }
                catch (IOException)
                {
                    //ignore can't file the file
                }
                catch (ArgumentException)
                {
                    //ignore can't file the file
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the WlmmExpressExtents.xml stream.
        /// </summary>
        public static Stream WlmmExpressExtentsStream
        {
            get
            {
                try
                {
                    return Application.GetResourceStream(new Uri("pack://application:,,,/NVResources;component/Configure/WlmmExpressExtents.xml")).Stream;
                }
                catch (IOException)
                {
                    //ignore can't file the file
                }
                catch (ArgumentException)
                {
                    //ignore can't file the file
                }

                return null;
            }
        }

        /// <summary>
        /// get database file path
        /// </summary>
        public static string DatabaseFilePath
        {
            get
            {
                return _databaseFilePath;
            }
        }
    }
}
