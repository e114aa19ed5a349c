/*
 * Thin wrapper over the Windows private-profile functions for one INI file, reading and writing
 * single string values by section and key.
 */
using System.Diagnostics;
using System.Text;
using NetworkFileTransferLibrary.Exceptions;

namespace NetworkFileTransferLibrary.Helper
{
    internal class IniStream
    {
        private string iniFileName;

        public IniStream(string Name)
        {
            iniFileName = Name;
        }

        public string ReadValue(string section, string key, string defaultValue)
        {
            int size = 0;
            StringBuilder readStrBuild = null;
            do
            {
                size += 256;
                readStrBuild = new StringBuilder(size);
            } while (NativeMethods.GetPrivateProfileString(section, key, defaultValue, readStrBuild, readStrBuild.Capacity, iniFileName) >= size - 1);

            // An empty result, whether from a missing key or an empty stored value, is treated as
            // a malformed file.
            if (readStrBuild.Length == 0)
                throw new NetworkFileTransferFormatException("bad file.");

            return readStrBuild.ToString();
        }

        public void WriteValue(string section, string key, string newValue)
        {
            // Write failures are only traced; callers are not told.
            if (!NativeMethods.WritePrivateProfileString(section, key, newValue, iniFileName))
                Trace.TraceError("fail to update the INI file.");
        }
    }
}
