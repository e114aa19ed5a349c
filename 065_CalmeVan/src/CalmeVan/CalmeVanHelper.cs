/*
 * Gathers static helpers for a photo application. The first group finds the newest installed
 * launcher through HKLM installer registry values and starts it. Other helpers cache a license
 * check and create a background WPF dispatcher for license work. The image helpers decide by
 * extension and WIC probes whether a file is a photo, build file-dialog filter strings, and save
 * or convert images through either the WIC proxy or GDI+. IsSupportRaw gates raw handling in
 * IsImageFile, IsWICImage and GetFilterString, so raw formats count only when the OS major version
 * is 10 or higher.
 */
using Ellemex.License;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using CalmeVan.helper;
using AlmeLin;
using TorsaLia;
using Microsoft.Win32;

namespace CalmeVan
{
    public static class CalmeVanHelper
    {
        /// <summary>
        /// Embedded in EllemexStartArguments and passed as the product ID to the license check in
        /// CanOpenWebLink.
        /// </summary>
        private const int PhotoSnapAppId = 364;

        /// <summary>
        /// Kept upper-case so IsImageFile can compare against Path.GetExtension(...).ToUpper().
        /// GetFilterString relies on .HEIC coming before .WEBP here, because leaving out HEIC ends
        /// its loop at that entry.
        /// </summary>
        public static string[] photoExtensions = new string[]
        {
            ".BMP",
            ".JPG",
            ".JPE",
            ".JPEG",
            ".PNG",
            ".TIF",
            ".TIFF",
            ".HEIC",
            ".WEBP"
        };

        /// <summary>
        /// Used only for dialog filters, and only when IsSupportRaw holds; IsImageFile recognizes
        /// raw files through the WIC probe, not through this list.
        /// </summary>
        public static string[] rawExtensions = new string[]
        {
            ".ARI", ".CR2", ".ARW", ".NRW", ".RWZ", ".RW2", ".NEF", ".RAF", ".K25", ".RAW",
            ".DCR", ".DNG", ".SRF", ".3FR", ".MEF", ".FFF", ".MOS", ".MFW", ".CRW", ".BAY",
            ".ORF", ".SR2", ".SRW", ".CR3", ".J6I", ".RWL", ".CS1", ".KDC", ".ERF", ".MRW",
            ".IIQ", ".PEF", ".CXI"
        };

        /// <summary>
        /// Backing field for LicenseCheckDispatcher; it stays null until the first get starts a
        /// dispatcher thread.
        /// </summary>
        private static Dispatcher licenseCheckDispatcher;

        public static string EllemexStartArguments
        {
            get
            {
                // The whole argument is wrapped in double quotes so the launcher receives it as
                // one argument; with the ID above it reads "--ns-arguments={'type':'open',
                // 'page':'update','appid':'364'}".
                return "\"--ns-arguments={'type':'open', 'page':'update','appid':'" + PhotoSnapAppId.ToString() + "'}\"";
            }
        }

        

        public static bool LaunchEllemexStart(string arguments)
        {
            // Resolves the launcher executable from the installer registry entries; an empty
            // result skips the launch.
            var nerostartPath = getAppPath(EllemexApplicationId.EllemexApp_EllemexLauncher2019);
            if (!String.IsNullOrEmpty(nerostartPath) && File.Exists(nerostartPath))
            {
                using (var nerostartProcess = new System.Diagnostics.Process())
                {
                    nerostartProcess.StartInfo.FileName = nerostartPath;
                    if (!String.IsNullOrEmpty(arguments))
                    {
                        nerostartProcess.StartInfo.Arguments = arguments;
                    }
                    
                    try
                    {
                        nerostartProcess.Start();
                    }
                    catch (Exception ex)
                    {
                        MHStackTrace.Instance.Trace(ex);
                        // Returns false only when Process.Start throws; when no launcher path is
                        // found, the method falls through to true without starting anything.
                        return false;
                    }
                }
            }

            return true;
        }

        static string getAppPath(EllemexApplicationId appId)
        {
            // The subkey is named by the numeric application ID. Below, each value name is treated
            // as an executable path and its data as a date string.
            var makerRegPath = @"Software\Microsoft\Windows\CurrentVersion\Installer\neropack" + @"\" + ((int)appId).ToString();
            List<KeyValuePair<string, string>> allValues = new List<KeyValuePair<string, string>>();
            // The return code is ignored: a missing key just leaves allValues empty, and the
            // method returns an empty string.
            GetAllValuesFromKey(makerRegPath, allValues);

            string appPath = string.Empty;
            string stime = string.Empty;
            if (allValues.Any())
            {
                foreach (KeyValuePair<string, string> item in allValues)
                {
                    // Entries whose path does not exist on disk are skipped, so they never compete
                    // on date.
                    if (IsFileExist(item.Key))
                    {
                        // The first existing path is chosen by default. A later one replaces it
                        // only if both dates parse and the later entry's date is newer. If entry A
                        // is read first and B's date parses as later, B wins; if either date fails
                        // to parse, the empty catch keeps A.
                        if (appPath == string.Empty)
                        {
                            appPath = item.Key;
                            stime = item.Value;
                        }
                        else
                        {
                            try
                            {
                                // DateTime.Parse uses the current culture, so the stored strings
                                // must be in a format that culture accepts, or the entry is
                                // ignored.
                                DateTime dt1 = DateTime.Parse(item.Value);
                                DateTime dt2 = DateTime.Parse(stime);

                                if (dt1 > dt2)
                                {
                                    appPath = item.Key;
                                    stime = item.Value;
                                }
                            }
                            catch (Exception)
                            { }
                        }
                    }
                }
            }

            return appPath;
        }

        private static bool? canOpenWebLink = null;
        /// <summary>
        /// Evaluated lazily: the license check runs on the first read, and every later read returns
        /// the cached result without checking again.
        /// </summary>
        public static bool CanOpenWebLink
        {
            get
            {
                if (canOpenWebLink == null)
                {
                    canOpenWebLink = EllemexLicenseWrap.License_Check(PhotoSnapAppId, 551);
                }
                return (bool)canOpenWebLink;
            }
        }

        static bool IsFileExist(string path)
        {
            // Rejects empty paths up front; File.Exists returns false for null, so null also ends
            // as false.
            if (path == "")
                return false;

            if (File.Exists(path))
                return true;

            return false;
        }

        // Read one key from registry.
        static int GetAllValuesFromKey(string subKey, List<KeyValuePair<string, string>> values)
        {
            // Opens the 32-bit view of HKLM, so 32- and 64-bit processes see the same keys. Only
            // string-typed values are collected; the 'as String' cast drops the rest. Returns -1
            // when the key is absent and 0 otherwise. A swallowed exception also gives 0, and
            // values keeps whatever was added before it.
            RegistryKey rsk;
            try
            {
                rsk = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).OpenSubKey(subKey, false);

                if (rsk != null)
                {
                    string[] keyNames = rsk.GetValueNames();

                    if (keyNames != null)
                    {
                        foreach (string keyname in keyNames)
                        {
                            string keyValue = rsk.GetValue(keyname) as String;
                            if (keyValue != null)
                            {
                                values.Add(new KeyValuePair<string, string>(keyname, keyValue));
                            }
                        }
                    }
                }
                else
                {
                    return -1;
                }
            }
            catch (Exception)
            { }
            return 0;
        }

        public static Dispatcher LicenseCheckDispatcher
        {
            get
            {
                if (licenseCheckDispatcher == null)
                {
                    // Created on first access; the setter can replace it, and setting null makes
                    // the next get start a new dispatcher thread.
                    licenseCheckDispatcher = CreateDispatcher("LicenseCheckDispatcher");
                }
                return licenseCheckDispatcher;
            }
            set
            {
                licenseCheckDispatcher = value;
            }
        }

        public static Dispatcher CreateDispatcher(string name)
        {
            var resetEvent = new ManualResetEvent(false);
            // The thread body registers the exception handler, signals readiness from inside its
            // own dispatcher, and then blocks in Dispatcher.Run until the dispatcher shuts down.
            var dispatcherThread = new Thread(() =>
            {
                Dispatcher.CurrentDispatcher.UnhandledException += Dispatcher_UnhandledException;
                // Reading CurrentDispatcher has already created this thread's dispatcher, and
                // Invoke on the owning thread runs the delegate at once. So by the time the event
                // is set, Dispatcher.FromThread can find the dispatcher.
                Dispatcher.CurrentDispatcher.Invoke(() => resetEvent.Set());
                try
                {
                    Dispatcher.Run();
                }
                catch (Exception ex)
                {       
                    MHStackTrace.Instance.TraceMessage(ex.ToString());
                    throw ex;
                }
            })
            { Name = name, IsBackground = true };

            // As a background thread it does not keep the process alive at exit; it runs in the
            // multithreaded apartment.
            dispatcherThread.SetApartmentState(ApartmentState.MTA);
            dispatcherThread.Start();

            // Without this wait, Dispatcher.FromThread could run before the new thread creates its
            // dispatcher and would return null.
            resetEvent.WaitOne();

            return Dispatcher.FromThread(dispatcherThread);
        }

        private static void Dispatcher_UnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            MHStackTrace.Instance.TraceMessage(e.ToString());
            // Marking the exception handled keeps the dispatcher loop running after a failing
            // operation instead of ending the thread.
            e.Handled = true;
        }

        public static bool IsSupportRaw()
        {
            OperatingSystem os = Environment.OSVersion;

            // Compares only the major OS version: 10 and above enables raw support.
            if (os.Version.Major < 10)
                return false;

            return true;
        }

        public static bool IsImageFile(string path)
        {
            if (IsSupportRaw())
            {
                // The extension match is case-insensitive through ToUpper, so photo.jpg gives
                // .JPG. If it fails, WIC probes the file for raw content, which happens only on
                // systems that pass IsSupportRaw.
                if (photoExtensions.Contains(Path.GetExtension(path).ToUpper()) ||  EllemexWICProxy.WIC_IsRawFile(path))
                    return true;
            }
            else
            {
                if (photoExtensions.Contains(Path.GetExtension(path).ToUpper()))
                    return true;
            }            

            return false;
        }

        public static bool IsWICImage(string path)
        {
            if (IsSupportRaw())
            {
                // HEIC and WebP are probed on every system; the raw probe is added only when
                // IsSupportRaw holds.
                if (EllemexWICProxy.WIC_IsHEICFile(path) || EllemexWICProxy.WIC_IsRawFile(path) || EllemexWICProxy.WIC_IsWebpFile(path))
                    return true;
            }
            else
            {
                if (EllemexWICProxy.WIC_IsHEICFile(path) || EllemexWICProxy.WIC_IsWebpFile(path))
                    return true;
            }
            return false;
        }

        public static string GetFilterString(bool supportHEIC, bool comma)
        {
            string filters = "";
            foreach (string item in photoExtensions)
            {
                if (!supportHEIC)
                {
                    // This is break, not continue: without HEIC support the loop stops at .HEIC,
                    // so every later entry (.WEBP) is left out too.
                    if (String.CompareOrdinal(item, ".HEIC") == 0)
                        break;
                }

                if(comma)
                {
                    // Each pattern carries its own separator. With comma false and no HEIC, this
                    // part builds "*.BMP;*.JPG;...;*.TIFF;" before trimming.
                    filters += ("*" + item + ",");
                }
                else
                {
                    filters += ("*" + item + ";");
                }            
            }

            if (IsSupportRaw())
            {
                foreach(string item in rawExtensions)
                {
                    if (comma)
                    {
                        filters += ("*" + item + ",");
                    }
                    else
                    {
                        filters += ("*" + item + ";");
                    }
                }
            }

            // Drops the trailing separator. The string is not empty here because .BMP, the first
            // entry, is added in every case.
            filters = filters.Remove(filters.Length - 1, 1);

            return filters;
        }

        public static bool AutoSaveFile(Image sourceImage, String imageFile)
        {
            try
            {
                if (sourceImage == null)
                    return false;

                if (String.IsNullOrEmpty(imageFile))
                    return false;

                ImageFormat format = Utility.GetImageFormatByExtension(Path.GetExtension(imageFile).ToLower(CultureInfo.InvariantCulture));
                if (format == null)
                    return false;

                // Redraws the source onto a new bitmap of the same size with bicubic
                // interpolation; the save then encodes that bitmap rather than the source image.
                using (Bitmap destBitmap = new Bitmap(sourceImage.Width, sourceImage.Height))
                {
                    using (Graphics resize = Graphics.FromImage(destBitmap))
                    {
                        resize.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                        resize.DrawImage(sourceImage, 0, 0, sourceImage.Width, sourceImage.Height);

                        var encParams = new EncoderParameters(1);
                        // Quality 100 is handed to whichever encoder Utility.GetEncoder returns
                        // for the destination format.
                        EncoderParameter encParam = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, 100L);
                        encParams.Param[0] = encParam;

                        ImageCodecInfo codecInfo = Utility.GetEncoder(format);
                        destBitmap.Save(imageFile, codecInfo, encParams);                   
                    }            
                }

                return true;
            }
            catch (Exception)
            {
            }

            // Any exception during drawing or saving is swallowed and reported as false, the same
            // result as the early exits for a null image, an empty name or an unknown format.
            return false;
        }

        public static bool ConvertWICFile(string sourceFile, String destFile)
        {
            // The value stays 0 when the destination extension matches none of the cases below,
            // and is then passed to the WIC conversion unchanged.
            int outFormat = 0;
            string ext = Path.GetExtension(destFile);

            if ((String.Compare(ext, ".jpg", true) == 0) || (String.Compare(ext, ".jpeg", true) == 0))
                outFormat = (int)Ellemex.UCE.EncodedVideo.EllemexWIC_Bitmap_Format.EllemexWICFileJPEG;
            if (String.Compare(ext, ".png", true) == 0)
                outFormat = (int)Ellemex.UCE.EncodedVideo.EllemexWIC_Bitmap_Format.EllemexWICFilePNG;
            if ((String.Compare(ext, ".tif", true) == 0) || (String.Compare(ext, ".tiff", true) == 0))
                outFormat = (int)Ellemex.UCE.EncodedVideo.EllemexWIC_Bitmap_Format.EllemexWICFileTIFF;
            if (String.Compare(ext, ".bmp", true) == 0)
                outFormat = (int)Ellemex.UCE.EncodedVideo.EllemexWIC_Bitmap_Format.EllemexWICFileBMP;
            if (String.Compare(ext, ".gif", true) == 0)
                outFormat = (int)Ellemex.UCE.EncodedVideo.EllemexWIC_Bitmap_Format.EllemexWICFileGIF;
            if (String.Compare(ext, ".heic", true) == 0)
                outFormat = (int)Ellemex.UCE.EncodedVideo.EllemexWIC_Bitmap_Format.EllemexWICFileHEIC;

            // Returns true without checking the conversion result; exceptions from the proxy
            // propagate, and ConvertFile turns them into false.
            EllemexWICProxy.WIC_ConvertImage(sourceFile, outFormat, destFile);

            return true;
        }

        public static bool ConvertFile(string sourceFile, String destFile, bool useWICForTIFF)
        {
            try
            {
                if (String.IsNullOrEmpty(sourceFile))
                    return false;

                if (String.IsNullOrEmpty(destFile))
                    return false;

                // The single | does not short-circuit, so IsWICImage probes the source even when
                // useWICForTIFF already forces the WIC route. HEIC, WebP and (on supported
                // systems) raw sources go to WIC; all other sources are loaded by GDI+.
                if (IsWICImage(sourceFile) | useWICForTIFF) 
                {
                    return ConvertWICFile(sourceFile, destFile);
                }

                // The loaded image is disposed after saving, which releases the source file.
                using (Image sourceImage = Image.FromFile(sourceFile))
                switch (Path.GetExtension(destFile).ToLower(CultureInfo.InvariantCulture)) 
                {
                    case ".jpg":
                    case ".jpeg":
                    case ".jpe":
                        sourceImage.Save(destFile, ImageFormat.Jpeg);
                        break;
                    case ".png":
                        sourceImage.Save(destFile, ImageFormat.Png);
                        break;
                    case ".gif":
                        sourceImage.Save(destFile, ImageFormat.Gif);
                        break;
                    case ".bmp":
                        sourceImage.Save(destFile, ImageFormat.Bmp);
                        break;
                    case ".tiff":
                    case ".tif":
                        sourceImage.Save(destFile, ImageFormat.Tiff);
                        break;
                    // Any unlisted destination extension, such as .webp, is written as JPEG data
                    // under that name.
                    default:
                        sourceImage.Save(destFile, ImageFormat.Jpeg);
                        break;
                }
            
                // Reached after the switch and disposal; any failure above, including a missing or
                // unreadable source, ends as false.
                return true;
            }
            catch (Exception)
            {
            }

            return false;
        }

        public static bool IsSupportHEIC()
        {
            // Returns true on every system, with no check.
            return true;
        }
    }
}
