/*
 * Reads and writes INI values, choosing between the kernel32 functions and the managed version on
 * each call. The managed path reads the whole file into lines and finds the section header. It
 * then scans that section's lines up to the next line starting with "[". A write rewrites the
 * whole file as UTF-8 without a byte-order mark. fileLock serializes these read-modify-write
 * cycles inside the process only.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace NetworkFileTransferLibrary.Helper
{
    /// <summary>
    /// The private profile (INI file) functions. On Windows they are the Win32 functions; where
    /// there is no kernel32 (Mono on Linux) the same reads and writes are done here, on a file of
    /// "[section]" lines followed by "key=value" lines, names compared without case.
    /// </summary>
    internal static class NativeMethods
    {
        private static readonly object fileLock = new object();

        private static bool IsWindows
        {
            // Only Win32NT counts as Windows; Unix, MacOSX and any other platform take the managed
            // path.
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
        }

        /// <summary>
        /// Copies the value, or the default when the key is missing, into the buffer, cut to
        /// size - 1 characters, and returns the number of characters copied.
        /// </summary>
        public static int GetPrivateProfileString(string section, string key, string defaultValue, StringBuilder returnedString, int size, string fileName)
        {
            if (IsWindows)
            {
                return Win32GetPrivateProfileString(section, key, defaultValue, returnedString, size, fileName);
            }

            string value;
            lock (fileLock)
            {
                // A missing file, section or key gives the default; a null default gives an empty
                // string.
                value = ReadValue(ReadLines(fileName), section, key) ?? defaultValue ?? string.Empty;
            }

            // With size 5 the value "abcdefg" becomes "abcd" and 4 is returned. A size of 0 or
            // less copies nothing, because Math.Max keeps the length at 0.
            if (value.Length > size - 1)
            {
                value = value.Substring(0, Math.Max(0, size - 1));
            }

            // The buffer is emptied first, so nothing left over from earlier contents remains.
            returnedString.Length = 0;
            returnedString.Append(value);
            return value.Length;
        }

        /// <summary>
        /// Sets the key's value, adding the section and the key when missing; the file is created
        /// when it does not exist.
        /// </summary>
        public static bool WritePrivateProfileString(string section, string key, string value, string fileName)
        {
            if (IsWindows)
            {
                return Win32WritePrivateProfileString(section, key, value, fileName);
            }

            try
            {
                lock (fileLock)
                {
                    List<string> lines = ReadLines(fileName);
                    int sectionLine = lines.FindIndex(line => IsSection(line, section));
                    if (sectionLine < 0)
                    {
                        // A missing section is appended at the end of the file, together with its
                        // key.
                        lines.Add("[" + section + "]");
                        lines.Add(key + "=" + value);
                    }
                    else
                    {
                        int end = sectionLine + 1;
                        // end stops at the next header or at the end of the file. A new key is
                        // inserted there, after the section's last line, counting any blank lines.
                        while (end < lines.Count && !lines[end].TrimStart().StartsWith("[", StringComparison.Ordinal))
                        {
                            end++;
                        }

                        int keyLine = lines.FindIndex(sectionLine + 1, end - sectionLine - 1, line => IsKey(line, key));
                        if (keyLine < 0)
                        {
                            lines.Insert(end, key + "=" + value);
                        }
                        else
                        {
                            // The whole line is replaced, and the key is written as the caller
                            // spelled it.
                            lines[keyLine] = key + "=" + value;
                        }
                    }

                    // Lines are written as UTF-8 without a byte-order mark, and ReadLines reads
                    // them back as UTF-8.
                    File.WriteAllLines(fileName, lines.ToArray(), new UTF8Encoding(false));
                }

                return true;
            }
            catch (IOException)
            {
                // Write failures from I/O or access rights return false. Other exceptions
                // propagate to the caller.
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        private static List<string> ReadLines(string fileName)
        {
            // A missing file gives an empty list, so reads return the default and a write creates
            // the file.
            return File.Exists(fileName) ? new List<string>(File.ReadAllLines(fileName, Encoding.UTF8)) : new List<string>();
        }

        private static string ReadValue(List<string> lines, string section, string key)
        {
            // Only the first matching header is used; later sections with the same name are never
            // read.
            int sectionLine = lines.FindIndex(line => IsSection(line, section));
            if (sectionLine < 0)
            {
                return null;
            }

            for (int i = sectionLine + 1; i < lines.Count && !lines[i].TrimStart().StartsWith("[", StringComparison.Ordinal); i++)
            {
                if (IsKey(lines[i], key))
                {
                    // The value is everything after the first '=', trimmed, so "Path = a=b " gives
                    // "a=b".
                    return lines[i].Substring(lines[i].IndexOf('=') + 1).Trim();
                }
            }

            return null;
        }

        private static bool IsSection(string line, string section)
        {
            // Space around the header is ignored, but the name inside the brackets must match
            // exactly apart from case: "[ Main ]" does not match "Main".
            return string.Equals(line.Trim(), "[" + section + "]", StringComparison.OrdinalIgnoreCase);
        }

        private static bool IsKey(string line, string key)
        {
            int separator = line.IndexOf('=');
            // separator > 0 skips lines without '=' and lines that start with it. The key part is
            // trimmed and compared without case.
            return separator > 0 && string.Equals(line.Substring(0, separator).Trim(), key, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The W entry points with Unicode marshaling take and return UTF-16 strings.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetPrivateProfileStringW", CharSet = CharSet.Unicode)]
        private static extern int Win32GetPrivateProfileString(string section, string key, string defaultValue, StringBuilder returnedString, int size, string fileName);

        [DllImport("kernel32.dll", EntryPoint = "WritePrivateProfileStringW", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool Win32WritePrivateProfileString(string section, string key, string value, string fileName);
    }
}
