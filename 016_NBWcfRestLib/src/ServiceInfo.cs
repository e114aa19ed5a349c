/*
 * Describes the service to clients as a data contract and holds the process-wide backup target
 * path. Construction fills in the transfer limits from Constant, the executing assembly's file
 * version and the machine's DNS host name, and these are serialized under the snake_case names
 * below. The static GetTargetPath and SetTargetPath read and save the target folder in the
 * user-scoped WifiService settings, and one lock orders them. BasePath and TempPath build on that
 * stored value, so TempPath stays empty until a non-empty target has been saved.
 */
using System;
using System.Runtime.Serialization;
using System.Net;
using NBWcfRestLib.Properties;
using System.IO;
using System.Reflection;
using System.Diagnostics;
using NBService;

namespace NBWcfRestLib
{
    [DataContract]
    public class ServiceInfo
    {
        private const string DataMemberName_MaxChunkSize = "max_chunk_size";
        private const string DataMemberName_MaxMessageSize = "max_message_size";
        private const string DataMemberName_HostName = "host_name";
        private const string DataMemberName_IsPostSupported = "service_post_supported";
        private const string DataMemberName_ServiceVersion = "service_version";

        private const string DefaultTempFolderName = ".cache";   // Should never change !!

        [DataMember(Name = DataMemberName_MaxChunkSize)]
        public int MaxChunkSize { get; private set; }

        [DataMember(Name = DataMemberName_MaxMessageSize)]
        public int MaxMessageSize { get; private set; }

        [DataMember(Name = DataMemberName_HostName)]
        public string HostName { get; private set; }  // Computer Name

        [DataMember(Name = DataMemberName_IsPostSupported)]
        public bool IsPostSupported { get; private set; }

        [DataMember(Name = DataMemberName_ServiceVersion)]
        public string ServiceVersion { get; private set; }   // Service Asmebly's FileVersion


        /// <summary>
        /// If reading the version or the host name fails, that property stays null and construction
        /// still succeeds, so clients must accept null in those fields.
        /// </summary>
        public ServiceInfo()
        {
            MaxChunkSize = Constant.MaxChunkSize;
            MaxMessageSize = Constant.MaxMessageSize;
            IsPostSupported = true;


            try  // It is not a big issue if fail to get the version info.
            {
                // Get version
                FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
                ServiceVersion = fvi.FileVersion;
            }
            catch (Exception)
            {
            }

            try  // It is not a big issue if fail to get the host name.
            {
                HostName = Dns.GetHostName();
            }
            catch (Exception )
            {
            }
        }

        /// <summary>
        /// Reads the host name again; if that fails, the previous value is kept.
        /// </summary>
        public void Refresh()
        {
            try
            {
                HostName = Dns.GetHostName();
            }
            catch (Exception )
            {
            }
        }

        ////////////////////////////////////
        /// Service Global
        ////////////////////////////////////

        internal string BasePath
        {
            get { return GetTargetPath(); }
        }

        internal string TempPath
        {
            get
            {
                // Example: with no stored temp name and a target of D:\Backups, this gives
                // D:\Backups\.cache, which is created if absent and marked hidden on every read.
                // With an empty target it returns an empty string and creates nothing.
                string path = string.IsNullOrEmpty(BasePath) ? string.Empty : Path.Combine(BasePath, TempFolderName);
                if (!string.IsNullOrEmpty(path))
                {
                    Directory.CreateDirectory(path);
                    File.SetAttributes(path, FileAttributes.Hidden);
                }
                return path;
            }
        }
        internal string TempFolderName   // Should never change !!
        {
            get
            {
                string name = WifiService.Default.TempFolderName;

                if (!string.IsNullOrEmpty(name)) return name;
                return DefaultTempFolderName;
            }
        }

        /// <summary>
        /// Used for both reading and writing the stored target, so a read never overlaps a
        /// set-and-save.
        /// </summary>
        static internal object _lockTargetPath = new object();

        internal static string GetTargetPath()
        {
            try
            {
                lock (_lockTargetPath)
                {
                    return WifiService.Default.TargetPath;
                }
            }
            catch (Exception ex)
            {
                // After logging, the method returns null, which callers cannot tell apart from
                // having no target at all.
                ServiceLogImpl.DefaultLogger.Debug("Exception,", ex);
            }
            return null;
        }

        internal static void SetTargetPath(string targetPath)
        {
            try
            {
                lock (_lockTargetPath)
                {
                    // Null or empty input is ignored without notice and the stored target stays as
                    // it was. Otherwise the folder is created before the path is saved.
                    if (!string.IsNullOrEmpty(targetPath))
                    {
                        if (!Directory.Exists(targetPath))
                        {
                            Directory.CreateDirectory(targetPath);
                        }

                        WifiService.Default.TargetPath = targetPath;
                        WifiService.Default.Save();
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures such as an invalid path or a failed Save are logged and not rethrown,
                // so a caller gets no error.
                ServiceLogImpl.DefaultLogger.Debug("Exception,", ex);
            }
        }



    }
}
