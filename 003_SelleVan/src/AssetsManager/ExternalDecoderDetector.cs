/*
 * Reads the local machine registry to tell whether QuickTime is installed; a positive integer
 * "Version" value under its key counts as installed. DetectQuickTimeDecoder returns the OR of two
 * flags that are both false.
 */
using System;
using System.IO;

using Microsoft.Win32;
using System.Security.AccessControl;
using SelleVan.Common;
using System.Security;

namespace SelleVan.AssetsManager
{
    /// <summary>
    /// The external decoder detector.
    /// </summary>
    public static class ExternalDecoderDetector
    {
        private const string QUICK_TIME_DECODER_PATH = @"SOFTWARE\Apple Computer, Inc.\QuickTime\";

        public static bool DetectQuickTimeDecoder(string fileName)
        {
            bool bMarkInFoundNotSupported = false, bMarkOutFoundNotSupported = false;
            return (bMarkInFoundNotSupported | bMarkOutFoundNotSupported);
        }

        public static bool HaveQuickTime()
        {
            // get key from reg
            RegistryKey rg = Registry.LocalMachine.OpenSubKey(QUICK_TIME_DECODER_PATH);
            // A missing key, a missing "Version" value, or a value of zero or less all give false.
            if (rg != null)
            {
                if (rg.GetValue("Version") != null)
                {
                    // Security, access and IO errors while reading the value are logged through
                    // NVTrace and treated as not installed.
                    try
                    {
                        // have quick time
                        if ((int)rg.GetValue("Version") > 0)
                        {
                            return true;
                        }
                    }
                    catch (SecurityException ex)
                    {
                        NVTrace.ExceptionOutput(ex);
                        return false;
                    }
                    catch (UnauthorizedAccessException ex)
                    {
                        NVTrace.ExceptionOutput(ex);
                        return false;
                    }
                    catch (IOException ex)
                    {
                        NVTrace.ExceptionOutput(ex);
                        return false;
                    }
                }
                // no key, no quick time
                return false;
            }
            // no key, no quick time
            return false;
        }
    }
}
