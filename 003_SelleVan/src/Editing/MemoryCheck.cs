/*
 * Estimates whether the machine has enough commit memory to track video of a given size.
 * CheckForTracking derives the required GB from the pixel count by piecewise linear interpolation
 * and reads commit figures through GlobalMemoryStatusEx. It also classifies the page-file setup
 * from the registry PagingFiles value. System-managed and zero-maximum setups pass outright. A
 * user-sized page file is checked against physical memory plus its configured maximum, and a
 * registry failure leaves the result insufficient.
 */
using Microsoft.Win32;
using System;
using System.Runtime.InteropServices;

namespace SelleVan.Editing
{
    /// <summary>
    /// Values reported by CheckForTracking; all sizes are in GB.
    /// </summary>
    public class MemoryCheckResult
    {
        /// <summary>
        /// Filled from the global source dimensions, not from the width and height passed to
        /// CheckForTracking.
        /// </summary>
        public string ResolutionLabel { get; set; } = "";        // 如 "3840×2160"
        public bool IsSufficient { get; set; }           // 是否满足
        public double RequiredCommitGB { get; set; }          // 需要内存值

        // 提交限制，单位 GB，取自 GlobalMemoryStatusEx 的 ullTotalPageFile。
        public double CommitLimitGB { get; set; }

        // 已使用的提交内存（UsedCommitGB = CommitLimit - Available），单位 GB
        public double UsedCommitGB { get; set; }

        // 当前剩余可用的提交内存（Available commit），单位 GB
        public double AvailableCommitGB { get; set; }

        public short IsPageFileAutoManaged { get; set; } // 0: 异常，1: 系统自动管理
                                                         // 2: 最大值为 0
                                                         // 3: 用户自定义大小
    }

    public static class MemoryCheck
    {
        /// <summary>
        /// Fills MEMORYSTATUSEX and returns false on failure; the callers here then fall back to
        /// zeros.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool GlobalMemoryStatusEx(ref MEMORYSTATUSEX lpBuffer);

        /// <summary>
        /// Field order and types must match the Win32 layout, and dwLength must hold the struct
        /// size before each call.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private struct MEMORYSTATUSEX
        {
            public uint dwLength;
            public uint dwMemoryLoad;
            public ulong ullTotalPhys;          // [2] 物理内存总大小
            public ulong ullAvailPhys;          // [3] 物理内存可用大小
            /// <summary>
            /// Holds the system commit limit rather than a page-file size, which is why it feeds
            /// CommitLimitGB.
            /// </summary>
            public ulong ullTotalPageFile;
            public ulong ullAvailPageFile;
            public ulong ullTotalVirtual;
            public ulong ullAvailVirtual;
            public ulong ullAvailExtendedVirtual;
        }

        // =============== 主方法：CheckForTracking ===============
        public static MemoryCheckResult CheckForTracking(uint videoWidth, uint videoHeight)
        {
            MemoryCheckResult memoryCheckResult = new MemoryCheckResult();
            memoryCheckResult.ResolutionLabel = GetResolutionLabel();
            // GetRequiredMemoryGB returns a value on every path shown, so GetValueOrDefault only
            // unwraps it.
            double? required = GetRequiredMemoryGB(videoWidth, videoHeight);
            memoryCheckResult.RequiredCommitGB = required.GetValueOrDefault();

            double commitLimitGB, availableCommitGB, usedCommitGB;
            GetCommitInfo(out commitLimitGB, out availableCommitGB, out usedCommitGB);
            memoryCheckResult.CommitLimitGB = commitLimitGB;
            memoryCheckResult.UsedCommitGB = usedCommitGB;
            memoryCheckResult.AvailableCommitGB = availableCommitGB;

            // 检查页面文件是否为自动管理
            short pageFileAutoManager = IsPageFileAutoManaged();
            memoryCheckResult.IsPageFileAutoManaged = pageFileAutoManager;
            // Codes 1 and 2 pass without comparing memory; code 0 falls through with IsSufficient
            // left false.
            if (pageFileAutoManager == 1 || pageFileAutoManager == 2)
            {
                memoryCheckResult.IsSufficient = true;
                return memoryCheckResult;
            }
            else if(pageFileAutoManager == 3)
            {
                var physicalMemoryGB = GetPhysicalMemoryGB();
                var pageFileMaxGB = GetUserConfiguredPageFileMaxGB();

                // Replaces the API's available commit with physical memory plus configured maximum
                // minus used commit, e.g. 16 + 8 − 10 = 14 GB, then compares it with the required
                // GB.
                memoryCheckResult.AvailableCommitGB = physicalMemoryGB + pageFileMaxGB - usedCommitGB;
                memoryCheckResult.IsSufficient = memoryCheckResult.AvailableCommitGB >= memoryCheckResult.RequiredCommitGB;
            }

            return memoryCheckResult;
        }

        // =============== 辅助方法：获取显示用分辨率字符串 ===============
        private static string GetResolutionLabel()
        {
            uint width = EditingSolution.TrackerOption.sourcefile.SourceWidth;
            uint height = EditingSolution.TrackerOption.sourcefile.SourceHeight;
            return $"{width}×{height}";
        }

        // =============== 线性插值辅助 ===============
        private static double Lerp(double memLow, double memHigh, long pixel, long pixelLow, long pixelHigh)
        {
            // Straight-line interpolation; every caller passes pixelHigh > pixelLow, so the
            // divisor is positive.
            return memLow + ((pixel - pixelLow) * (memHigh - memLow) / (pixelHigh - pixelLow));
        }

        // =============== 获取所需内存（GB） ===============
        private static double? GetRequiredMemoryGB(uint width, uint height)
        {
            // Widened to long before multiplying so large dimensions cannot overflow uint.
            long pixels = (long)width * height;
            const long p1 = 409_920L;    // 854×480
            const long p2 = 2_073_600L;  // 1920×1080
            const long p3 = 8_294_400L;  // 3840×2160
            const long p4 = 33_177_600L; // 7680×4320

            // Example: 1280×720 = 921,600 pixels lands in the second band, giving 5 + (921,600 −
            // 409,920) × 5 / 1,663,680 ≈ 6.54 GB.
            if (pixels <= p1) // 5 GB
            {
                return 5.0;
            }
            if (pixels <= p2) // 5~10 GB
            {
                return Lerp(5,  10, pixels, p1, p2);
            }
            if (pixels <= p3) // 10~12 GB
            {
                return Lerp(10,  12, pixels, p2, p3);
            }
            // Past this band the same slope continues, 4 GB per 24,883,200 extra pixels.
            if (pixels <= p4) // 12~16 GB
            {
                return Lerp(12, 16, pixels, p3, p4);
            }
            // > 7680×4320: 16 + 4×(pixels - p4)/(p4 - p3)
            return 16.0 + ((pixels - p4) * 4.0 / (p4 - p3));
        }

        // =============== 获取 CommitLimit（GB） ===============
        private static void GetCommitInfo(out double commitLimitGB, out double availableCommitGB, out double usedCommitGB)
        {
            MEMORYSTATUSEX memStatus = new MEMORYSTATUSEX
            {
                dwLength = (uint)Marshal.SizeOf(typeof(MEMORYSTATUSEX))
            };

            // On failure all three outputs are 0, so the user-sized page-file check later
            // subtracts no used commit.
            if (!GlobalMemoryStatusEx(ref memStatus))
            {
                commitLimitGB = 0.0;
                availableCommitGB = 0.0;
                usedCommitGB = 0.0;
                return;
            }

            double commitLimitBytes = memStatus.ullTotalPageFile;
            double availableCommitBytes = memStatus.ullAvailPageFile;

            commitLimitGB = Math.Round(commitLimitBytes / (1024.0 * 1024.0 * 1024.0), 2);
            availableCommitGB = Math.Round(availableCommitBytes / (1024.0 * 1024.0 * 1024.0), 2);
            // Computed from the already-rounded values, so the three figures stay consistent to
            // two decimals.
            usedCommitGB = Math.Round(commitLimitGB - availableCommitGB, 2);
            return;
        }

        /// <summary>
        /// Reads the PagingFiles list, and the first entry with one field or a numeric third field
        /// decides: one field gives 1, a third field of 0 gives 2, any other number gives 3. Other
        /// entries are skipped. A missing key, no entries or none decisive give 1, and any
        /// exception gives 0.
        /// </summary>
        private static short IsPageFileAutoManaged()
        {
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(
                    @"SYSTEM\CurrentControlSet\Control\Session Manager\Memory Management", false))
                {
                    if (key == null)
                    {
                        return 1; // 未找到则默认返回 1
                    }

                    // 获取 PagingFiles 值
                    string[] pagingFiles = key.GetValue("PagingFiles") as string[];
                    if (pagingFiles == null || pagingFiles.Length == 0)
                    {
                        return 1;
                    }

                    foreach (string item in pagingFiles)
                    {
                        // Example: "C:\pagefile.sys 1024 4096" splits into three parts with 4096
                        // as the third, giving 3.
                        string[] parts = item.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        if (parts.Length == 1)
                        {
                            // 只有路径，无大小 → 自动管理
                            return 1;
                        }
                        else if (parts.Length >= 3 && int.TryParse(parts[2], out int maxSizeMB))
                        {
                            // 最大值为 0
                            if(maxSizeMB == 0)
                            {
                                return 2;
                            }
                            // 用户自定义大小
                            return 3;
                        }
                    }
                    return 1;
                }
            }
            catch
            {
                // 注册表访问失败（如权限不足）→ 回退
                return 0;
            }
        }

        /// <summary>
        /// Sums the third field, in MB, of every entry where it parses, then converts to GB:
        /// entries of 4096 and 2048 give 6 GB.
        /// </summary>
        private static double GetUserConfiguredPageFileMaxGB()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(
                @"SYSTEM\CurrentControlSet\Control\Session Manager\Memory Management"))
            {
                if (key == null) return 0;

                string[] pagingFiles = key.GetValue("PagingFiles") as string[];
                if (pagingFiles == null || pagingFiles.Length == 0) return 0;

                long totalMaxMB = 0;
                foreach (string entry in pagingFiles)
                {
                    var parts = entry.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length >= 3 && long.TryParse(parts[2], out long max))
                        totalMaxMB += max;
                }

                return totalMaxMB / 1024.0;
            }
        }

        /// <summary>
        /// Total physical memory in GB, unrounded; 0 when the API call fails.
        /// </summary>
        private static double GetPhysicalMemoryGB()
        {
            var memStatus = new MEMORYSTATUSEX { dwLength = (uint)Marshal.SizeOf(typeof(MEMORYSTATUSEX)) };
            if (!GlobalMemoryStatusEx(ref memStatus)) return 0;
            return memStatus.ullTotalPhys / (1024.0 * 1024.0 * 1024.0);
        }
    }
}
