using SelleVan.Common;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.Devices;  // 添加：导入 ComputerInfo 类型所在的命名空间

namespace SelleVan.Editing
{
    public class MemUsageHelper
    {
        /// <summary>
        /// Static process-wide flag, shared by every caller.
        /// </summary>
        private static bool _outOfCache;

        public static bool OutOfCache
        {
            get { return _outOfCache; }
            set { _outOfCache = value; }
        }

        // 动态获取当前机器剩余可用内存
        public static ulong GetAvailablePhysicalMemory()
        {
            var computerInfo = new Microsoft.VisualBasic.Devices.ComputerInfo();  // 新建实例
            // ComputerInfo reports bytes; this truncates to whole MB.
            ulong megabytes = (ulong)(computerInfo.AvailablePhysicalMemory / 1024.0 / 1024.0);  // 字节转 MB
            NVTrace.TraceOutput("GetAvailablePhysicalMemory: {0} MB", megabytes);
            return megabytes;
        }
        /// <summary>
        /// Half of the currently free physical memory, in MB. The cast to uint truncates.
        /// </summary>
        public static uint GetCPULim()
        {
            return (uint)(MemUsageHelper.GetAvailablePhysicalMemory() * 0.5);  // 50% * 剩余可用内存 MB
        }

        /// <summary>
        /// An empty setting means 90% of the free space on the cache folder's drive, in MB. A
        /// non-numeric setting is logged and yields 0. An overflowing value throws
        /// OverflowException, which is not caught here.
        /// </summary>
        public static uint GetDiskLim()
        {
            // 未配置时取 90% * CacheFolder 所在磁盘剩余空间（MB）
            uint diskLim = 0;
            try
            {
                string diskLimS = EditingSolution.Configuration.Segment.CacheDiskLim;
                // A null setting throws NullReferenceException here, which is not caught.
                diskLimS = diskLimS.Trim();
                if (string.IsNullOrEmpty(diskLimS))
                {
                    diskLim = (uint)(GetFreeDiskSpace(EditingSolution.Configuration.Segment.CacheFolder) * 0.9);
                }
                else
                {
                    diskLim = uint.Parse(diskLimS);
                }
            }
            catch (FormatException e)
            {
                NVTrace.ExceptionOutput(e);
            }

            return diskLim;
        }

        public static void ClearCacheFolder()
        {
            ClearFolder(EditingSolution.Configuration.Segment.CacheFolder);
        }

        /// <summary>
        /// Empties the folder but keeps the folder itself. Any failure silently stops the cleanup
        /// partway through.
        /// </summary>
        public static void ClearFolder(string folder)
        {
            try
            {
                string cacheFolder = folder;
                if (!Directory.Exists(cacheFolder))
                {
                    return;
                }

                foreach (string file in Directory.GetFiles(cacheFolder))
                {
                    // Clears read-only and other attributes first, since File.Delete fails on
                    // read-only files.
                    File.SetAttributes(file, FileAttributes.Normal);
                    File.Delete(file);
                }

                foreach (string dir in Directory.GetDirectories(cacheFolder))
                {
                    Directory.Delete(dir, true);
                }
            }
            catch(Exception) { }
        }


        /// <summary>
        /// Gets the free disk space, based on the local drive where the specified path is located.
        /// </summary>
        /// <param name="path">A path to a directory located on a local drive, drive letter (e.g. "C:"), drive, or UNC path (e.g. "\\computer\share").</param>
        /// <returns>
        /// The amount of free disk space in MB.  If the drive where the specified path is located
        /// is a network drive, this value is the user-specific free space quota on the drive.
        /// Returns 0 if the specified path was invalid or could not be located.
        /// </returns>
        public static uint GetFreeDiskSpace(string path)
        {
            try
            {
                // 取路径的根目录
                string root = Path.GetPathRoot(path);
                // A relative or empty path has no root, so the drive of the application's base
                // directory is used instead.
                if (string.IsNullOrEmpty(root))
                {
                    // 若 path 为空，尝试程序所在目录
                    root = Path.GetPathRoot(AppDomain.CurrentDomain.BaseDirectory);
                }

                DriveInfo drive = new DriveInfo(root);
                if (!drive.IsReady)
                    return 0;

                long freeBytes = drive.AvailableFreeSpace; // 实际可写空间（B）
                long totalBytes = drive.TotalSize;         // 总容量（可忽略）

                // 转 MB：使用 1024 进制
                return (uint)Math.Floor(freeBytes / 1024.0 / 1024.0);
            }
            catch (Exception ex)
            {
                NVTrace.ExceptionOutput(ex);
            }

            return 0;
        }

        /// <summary>
        /// Picks the ready fixed drive with the most free space and ensures a cache folder exists
        /// at its root. Returns "" when no such drive exists or the folder cannot be created.
        /// </summary>
        public static string GetDefaultSegmentCacheFolder()
        {
            var candidateDrives = DriveInfo.GetDrives()
                .Where(d => d.DriveType == DriveType.Fixed && d.IsReady)
                .ToList();

            if (!candidateDrives.Any()) return string.Empty;

            var targetDrive = candidateDrives.OrderByDescending(d => d.AvailableFreeSpace).First();

            string folderPath = Path.Combine(targetDrive.RootDirectory.FullName, "Ellemex Motion Tracker Cache");

            try
            {
                if (!Directory.Exists(folderPath))
                {
                    Directory.CreateDirectory(folderPath);
                }
            }
            catch (UnauthorizedAccessException)
            {
                return string.Empty;
            }
            catch (Exception ex)
            {
                NVTrace.ExceptionOutput(ex); // 其他异常
                return string.Empty;
            }

            return folderPath;
        }
    }
}
