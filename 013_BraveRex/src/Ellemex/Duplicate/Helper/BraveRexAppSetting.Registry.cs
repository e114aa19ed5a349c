/*
 * Decides whether usage statistics are enabled by reading the SendUsageStatistics value under
 * HKEY_LOCAL_MACHINE, first from the WOW6432Node path and then from the native path. The generic
 * reader opens a subkey and accepts a value only when its boxed type matches exactly. It reports
 * any failure as false, including a missing key, a missing value, a wrong type or an exception, so
 * the caller just moves on to the next path.
 */
using System;

using Microsoft.Win32;

using BraveRex;

namespace Ellemex.Duplicate.Helper
{
    public static class RegistryHelper
    {
        private const string usageStatisticsPath32 = @"Software\WOW6432Node\Ellemex\Ellemex 10\Shared";
        private const string usageStatisticsPath64 = @"Software\Ellemex\Ellemex 10\Shared";
        private const string UsageStatisticskey = "SendUsageStatistics";

        public static bool IsEnableUsageStatistics
        {
            get
            {
                int isEnable;
                // A value found here, even zero, decides the result; the native path is read only
                // when this read fails.
                bool success = ReadFromRegistry(Registry.LocalMachine, usageStatisticsPath32, UsageStatisticskey, out isEnable);
                if (success)
                {
                    return isEnable > 0;
                }

                success = ReadFromRegistry(Registry.LocalMachine, usageStatisticsPath64, UsageStatisticskey, out isEnable);
                if (success)
                {
                    return isEnable > 0;
                }
                return false;
            }
        }

        private static bool ReadFromRegistry<T>(RegistryKey root, string path, string attr, out T value)
        {
            value = default(T);
            try
            {
                using (RegistryKey key = root.OpenSubKey(path))
                {
                    if (key != null)
                    {
                        object o = key.GetValue(attr);
                        // Only an exact type match counts: a DWORD value boxes as int and passes,
                        // while a string or QWORD value fails and is treated as not found.
                        if (o is T)
                        {
                            value = (T)o;
                            return true;
                        }
                    }
                }
            }
            catch(Exception e)
            {
                MHStackTrace.Instance.Trace(e);

                return false;
            }
            return false;
        }
    }
}
