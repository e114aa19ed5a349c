/*
 * Reads and writes the saved state of one download task in an INI file through IniStream. Task
 * fields live in the DownloadConfigFile section and go through the string indexer, which caches
 * each value after its first read and writes changes straight back to the file. Typed Get and Set
 * pairs convert protocol, state, sizes and elapsed time to and from text, throwing
 * NetworkFileTransferFormatException when the stored text cannot be parsed. Segment data sits in a
 * separate Segments section as SegmentCount plus Segment0, Segment1 and so on.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using NetworkFileTransferLibrary.Exceptions;
using NetworkFileTransferLibrary.Properties;

namespace NetworkFileTransferLibrary.Helper
{
    public class ConfigFile
    {
        /// <summary>
        /// Cache of the DownloadConfigFile section, filled on demand; once a key is cached, later
        /// changes made to the file by other code are not seen.
        /// </summary>
        private readonly Dictionary<string, string> Values = new Dictionary<string, string>();
        private readonly IniStream iniStream;
        /// <summary>
        /// Cached segment count; -1 means it has not been read from the file yet.
        /// </summary>
        private int segments = -1;

        public ConfigFile(string filePath)
        {
            FilePath = filePath;
            iniStream = new IniStream(filePath);
        }

        public string FilePath { get; private set; }

        public string this[string key]
        {
            get
            {
                string value = null;
                if (Values.TryGetValue(key, out value))
                    return value;

                // IniStream throws NetworkFileTransferFormatException when the key is missing or
                // empty, so a missing key surfaces as that exception rather than as an empty
                // string, and nothing is cached for it.
                string newValue = iniStream.ReadValue("DownloadConfigFile", key, "");
                Values[key] = newValue;
                return newValue;
            }
            set
            {
                // Null assignments are ignored and leave both the cache and the file unchanged.
                if (value != null)
                {
                    Values[key] = value;
                    iniStream.WriteValue("DownloadConfigFile", key, value.ToString());
                }
            }
        }

        public string Id
        {
            get { return this["TaskId"]; }
            set { this["TaskId"] = value; }
        }

        public string Version
        {
            get { return this["Version"]; }
        }

        public string Tag
        {
            get { return this["Tag"]; }
            set { this["Tag"] = value; }
        }

        public string LocalPath
        {
            get { return this["LocalPath"]; }
            set { this["LocalPath"] = value; }
        }

        public string ServerPath
        {
            get { return this["ServerPath"]; }
            set { this["ServerPath"] = value; }
        }

        public string Cookie
        {
            get { return this["Cookie"]; }
            set { this["Cookie"] = value; }
        }

        public string UserName
        {
            get { return this["Username"]; }
            set { this["Username"] = value; }
        }

        public string Password
        {
            get { return this["Password"]; }
            set { this["Password"] = value; }
        }

        public string Description
        {
            get
            {
                string value = this["Description"];
                // The default description is stored as a sentinel and read back as null, so null,
                // empty and the default text all come back as null.
                if (value == Settings.Default.DefaultDescription)
                    return null;
                return value;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                    this["Description"] = Settings.Default.DefaultDescription;
                else
                    this["Description"] = value;
            }
        }

        public string Title
        {
            get { return this["Title"]; }
            set { this["Title"] = value; }
        }

        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "throw an exception")]
        public TaskProtocol GetProtocol()
        {
            string protocolName = this["Protocol"];
            // Enum.IsDefined with a string matches only exact member names, so numeric text or
            // differently cased names are rejected.
            if (!Enum.IsDefined(typeof(TaskProtocol), protocolName))
                throw new NetworkFileTransferFormatException("bad file.");

            return (TaskProtocol)Enum.Parse(typeof(TaskProtocol), protocolName);
        }

        public void SetProtocol(TaskProtocol protocol)
        {
            this["Protocol"] = protocol.ToString();
        }

        public string TargetFileName
        {
            get { return this["TargetFileNamePath"]; }
            set { this["TargetFileNamePath"] = value; }
        }

        public string TargetFileDirectory
        {
            get { return this["TargetFileDirectoryPath"]; }
            set { this["TargetFileDirectoryPath"] = value; }
        }

        public string TempFilePath
        {
            get { return this["TempFilePath"]; }
            set { this["TempFilePath"] = value; }
        }

        public TaskState GetState()
        {
            string stateName = this["State"];
            if (!Enum.IsDefined(typeof(TaskState), stateName))
                throw new NetworkFileTransferFormatException("bad file.");

            // The ignore-case flag makes no difference here because the case-sensitive IsDefined
            // check above has already passed.
            return (TaskState)Enum.Parse(typeof(TaskState), stateName, true);
        }

        /// <summary>
        /// Writes the state as its enum member name, the form that GetState parses back.
        /// </summary>
        public void GetState(TaskState newValue)
        {
            this["State"] = newValue.ToString();
        }

        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "throw an exception")]
        public long GetContentSize()
        {
            long value = 0;
            if (!long.TryParse(this["ContentSize"], out value))
                throw new NetworkFileTransferFormatException("bad file.");

            return value;
        }

        public void SetContentSize(long newValue)
        {
            // Written as plain invariant-culture digits, which GetContentSize parses back.
            this["ContentSize"] = newValue.ToString(CultureInfo.InvariantCulture);
        }

        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "throw an exception")]
        public long GetDownloadedSize()
        {
            long value = 0;
            if (!long.TryParse(this["DownloadedSize"], out value))
                throw new NetworkFileTransferFormatException("bad file.");

            return value;
        }

        public void SetDownloadedSize(long newValue)
        {
            this["DownloadedSize"] = newValue.ToString(CultureInfo.InvariantCulture);
        }

        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "throw an exception")]
        public TimeSpan GetConsumedTime()
        {
            TimeSpan value;
            if (!TimeSpan.TryParse(this["ConsumedTime"], out value))
                throw new NetworkFileTransferFormatException("bad file.");

            return value;
        }

        public void SetConsumedTime(TimeSpan newValue)
        {
            // TimeSpan.ToString() gives the constant format, for example 01:02:03 for 1 hour 2
            // minutes 3 seconds, which GetConsumedTime parses back.
            this["ConsumedTime"] = newValue.ToString();
        }

        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "throw an exception")]
        public int GetSegments()
        {
            // The file is read only while the cache holds -1; after SetSegments or one successful
            // read, the cached value is returned.
            if (segments == -1 && !int.TryParse(GetInitString("Segments", "SegmentCount"), out segments))
                throw new NetworkFileTransferFormatException("bad file.");

            return segments;

        }

        public void SetSegments(int newValue)
        {
            segments = newValue;
            // Updates the cache and the file together, bypassing the indexer and its dictionary.
            iniStream.WriteValue("Segments", "SegmentCount", newValue.ToString(CultureInfo.InvariantCulture));
        }

        public string GetSegment(int index)
        {
            // The key is built from the index, so index 2 reads Segment2 in the Segments section.
            return GetInitString("Segments", "Segment" + index.ToString(CultureInfo.InvariantCulture));
        }

        public void SetSegment(int index, string newValue)
        {
            iniStream.WriteValue("Segments", "Segment" + index.ToString(CultureInfo.InvariantCulture), newValue);
        }

        /// <summary>
        /// Reads a value from any section directly, without using the dictionary cache.
        /// </summary>
        private string GetInitString(string section, string key)
        {
            string result = iniStream.ReadValue(section, key, "");
            if (string.IsNullOrEmpty(result))
                throw new FormatException("Not a config file!!!");
            return result;
        }
    }
}
