using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Threading;
using Ellemex.License;
using Microsoft.Win32;

namespace BraveRex
{
    /// <summary>
    /// Shared helpers of the tagger: file type check, the background dispatchers for licence
    /// checks, thumbnails and EXIF thumbnails, and the paths and starts of the maker's other
    /// installed programs.
    /// </summary>
    public static class BraveRexHelper
    {
        private static readonly EllemexApplicationId AppId = EllemexApplicationId.EllemexApp_EllemexAIPhotoTagger2027;

        private static readonly Lazy<Dispatcher> licenseCheckDispatcher = new Lazy<Dispatcher>(() => CreateDispatcher("LicenseCheckDispatcher"));
        private static readonly Lazy<Dispatcher> thumbnailDispatcher = new Lazy<Dispatcher>(() => CreateDispatcher("ThumbnailDispatcher"));
        private static readonly Lazy<Dispatcher> exifDispatcher = new Lazy<Dispatcher>(() => CreateDispatcher("ExifDispatcher"));

        private static bool? canOpenWebLink;

        /// <summary>
        /// Whether the licence allows opening the maker's web pages (limitation 551), asked once
        /// per process.
        /// </summary>
        public static bool CanOpenWebLink
        {
            get
            {
                if (!canOpenWebLink.HasValue)
                {
                    try
                    {
                        canOpenWebLink = TorsaLia.EllemexLicenseWrap.License_Check((int)AppId, 551);
                    }
                    catch (Exception ex)
                    {
                        MHStackTrace.Instance.Trace(ex);
                        canOpenWebLink = false;
                    }
                }
                return canOpenWebLink.Value;
            }
        }

        public static Dispatcher LicenseCheckDispatcher
        {
            get { return licenseCheckDispatcher.Value; }
        }

        public static Dispatcher ThumbnailDispatcher
        {
            get { return thumbnailDispatcher.Value; }
        }

        public static Dispatcher ExifDispatcher
        {
            get { return exifDispatcher.Value; }
        }

        /// <summary>True for the extensions .jpg, .jpeg, .jpe and .jfif, in any case.</summary>
        public static bool isJPEG(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                return false;
            }
            string extension = Path.GetExtension(filePath).ToUpperInvariant();
            return extension == ".JPG" || extension == ".JPEG" || extension == ".JPE" || extension == ".JFIF";
        }

        /// <summary>Path of the installed MediaHome 2026, or empty when it is not installed.</summary>
        public static string GetEllemexMediaHome2026Path()
        {
            return GetAppPath(EllemexApplicationId.EllemexApp_EllemexMediaHome2026);
        }

        /// <summary>Starts the installed KnowHow; nothing happens when it is not installed.</summary>
        public static void LaunchEllemexKnownHow()
        {
            string path = GetAppPath(EllemexApplicationId.EllemexApp_NKH);
            if (path.Length == 0)
            {
                return;
            }
            try
            {
                Process.Start(path);
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }
        }

        /// <summary>
        /// A thread running its own dispatcher loop; returns once the loop is up.
        /// </summary>
        private static Dispatcher CreateDispatcher(string name)
        {
            Dispatcher dispatcher = null;
            using (var ready = new ManualResetEventSlim())
            {
                var thread = new Thread(() =>
                {
                    dispatcher = Dispatcher.CurrentDispatcher;
                    ready.Set();
                    Dispatcher.Run();
                });
                thread.Name = name;
                thread.IsBackground = true;
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                ready.Wait();
            }
            return dispatcher;
        }

        /// <summary>
        /// The installer registers each program under neropack\&lt;application id&gt; (32-bit HKLM
        /// view), one value per installed file path with its install time. The latest existing
        /// file wins; empty when none exists.
        /// </summary>
        private static string GetAppPath(EllemexApplicationId appId)
        {
            string result = string.Empty;
            DateTime latest = DateTime.MinValue;
            try
            {
                using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                using (RegistryKey key = baseKey.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Installer\neropack\" + ((int)appId).ToString(), false))
                {
                    if (key == null)
                    {
                        return result;
                    }
                    foreach (string name in key.GetValueNames())
                    {
                        if (string.IsNullOrEmpty(name) || !File.Exists(name))
                        {
                            continue;
                        }
                        DateTime installTime;
                        DateTime.TryParse(key.GetValue(name) as string, out installTime);
                        if (result.Length == 0 || installTime > latest)
                        {
                            result = name;
                            latest = installTime;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }
            return result;
        }
    }
}
