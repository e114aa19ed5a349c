/*
 * Gathers static helpers for drive handling: hex and version string conversion, disk-size
 * formatting, volume label and serial lookups through DriveInfo and GetVolumeInformation, drive
 * type detection, and folder icon setup through a shell call. It also keeps process-wide state in
 * static fields: cached internal drive letters, cached kernel32 version text, and lists of TBT
 * serial numbers, memory-card letters and unsupported letters. GetInternalDrivers filters by
 * TbtDrivesSN and caches its answer, so serials must be registered before the first call, or
 * ClearInternalDrives called afterwards to recompute. IsWin7 reaches GetSystemVersion through
 * GetSystemVerionShort and so shares its cache.
 */
using Alphaleonis.Win32.Filesystem;
using DeviceManage.APIWrapper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Utilities.Extensions;

namespace DeviceManage.Helper
{
    public class Utility
    {
        public enum IconType
        {
            Toolkit,
            Backup,
            Mirror
        }

        /// <summary>
        /// The HRESULT that IsExistError compares an exception's HRESULT against.
        /// </summary>
        private const int existError = -2147024713;

        /// <summary>  
        /// 反转字符串  
        /// </summary>  
        /// <param name="original">原字符串</param>  
        /// <returns>反转后的字符串</returns>  
        public static string ReverseString(string original)
        {
            // Reverses UTF-16 char units, so "abc" gives "cba"; a null argument throws
            // NullReferenceException.
            Char[] chars = original.ToCharArray();
            Array.Reverse(chars);
            return new String(chars);
        }

        /// <summary>
        /// 将十六进制的字符串转换为int
        ///
        /// 当字符串为 0x10 ——> 16
        /// </summary>
        /// <param name="hexString"></param>
        /// <returns></returns>
        public static int HexStringToInt(string hexString)
        {
            int intVal = 0;
            try
            {
                // The first two characters are dropped whatever they are, on the expectation of a
                // 0x prefix. "0x1F" parses "1F" to 31, and "0xFFFFFFFF" gives -1 because the
                // base-16 Convert reads the full 32-bit pattern. Strings of two characters or
                // fewer, bad digits and overflow all give 0.
                if (!string.IsNullOrEmpty(hexString) && hexString.Length > 2)
                {
                    hexString = hexString.Substring(2);
                    intVal = Convert.ToInt32(hexString, 16);
                }
            }
            catch (Exception)
            {

            }
            return intVal;
        }

        /// <summary>
        /// 将十六进制的字符串转换为long
        ///
        /// 当字符串为 0x10 ——> 16
        /// </summary>
        /// <param name="hexString"></param>
        /// <returns></returns>
        public static long HexStringToInt64(string hexString)
        {
            long longVal = 0;
            try
            {
                // Same rules as HexStringToInt over 64 bits: "0x10" gives 16, while inputs of two
                // characters or fewer, or that fail to parse, give 0.
                if (!string.IsNullOrEmpty(hexString) && hexString.Length > 2)
                {
                    hexString = hexString.Substring(2);
                    longVal = Convert.ToInt64(hexString, 16);
                }
            }
            catch (Exception)
            {

            }
            return longVal;
        }

        public static string IntToHexString(int iValue)
        {
            try
            {
                // Uppercase hex with no padding: 255 gives "0xFF" and -1 gives "0xFFFFFFFF", which
                // HexStringToInt turns back into -1.
                return string.Format("0x{0:X}", iValue);
            }
            catch (Exception)
            {

            }
            return string.Empty;
        }

        public static string Int64ToHexString(Int64 lValue)
        {
            try
            {
                // -1 gives "0xFFFFFFFFFFFFFFFF", which HexStringToInt64 turns back into -1.
                return string.Format("0x{0:X}", lValue);
            }
            catch (Exception)
            {

            }
            return string.Empty;
        }

        /// <summary>
        /// 把磁盘的容量转换为字符串
        /// </summary>
        /// <param name="capacity"></param>
        /// <param name="bKeepInt"></param>
        /// <param name="bUse1000"></param>
        /// <returns></returns>
        public static string CoverterCapacityToString(double capacity, bool bKeepInt = true, bool bUse1000 = true)
        {
            string retVal;
            // Picks the largest unit that the capacity strictly exceeds, and truncates rather than
            // rounds. The base is 1000 by default, or 1024 when bUse1000 is false. With bKeepInt,
            // GB, MB and KB show whole numbers and TB one decimal. Otherwise a value below 10
            // units keeps two decimals, 10 to 100 keeps one, and above 100 keeps none, with TB
            // stopping at one decimal above 10. Example: 1,500,000,000 bytes gives "1 GB", or "1.5
            // GB" with bKeepInt false.
            double divint = 1024;
            if (bUse1000)
            {
                divint = 1000;
            }

            // Exactly one unit stays in the lower unit: 1000 bytes is "1000 B" and 1,000,000 bytes
            // is "1000 KB".
            if (capacity > divint * divint * divint * divint)
            {
                double tb = capacity / (divint * divint * divint * divint);
                if (bKeepInt || capacity > 10 * divint * divint * divint * divint)
                {
                    tb = (Math.Truncate(tb * 10)) / 10;
                }
                else
                {
                    tb = (Math.Truncate(tb * 100)) / 100;
                }

                // string.Format uses the current culture, so the decimal separator follows the
                // user's locale.
                retVal = string.Format("{0} TB", tb);
            }
            else if (capacity > divint * divint * divint)
            {
                double gb = capacity / (divint * divint * divint);
                if (bKeepInt || capacity > 100 * divint * divint * divint)
                {
                    gb = Math.Truncate(gb);
                }
                else if (capacity > 10 * divint * divint * divint)
                {
                    gb = (Math.Truncate(gb * 10)) / 10;
                }
                else
                {
                    gb = (Math.Truncate(gb * 100)) / 100;
                }

                retVal = string.Format("{0} GB", gb);
            }
            else if (capacity > divint * divint)
            {
                double mb = capacity / (divint * divint);
                if (bKeepInt || capacity > 100 * divint * divint)
                {
                    mb = Math.Truncate(mb);
                }
                else if (capacity > 10 * divint * divint)
                {
                    mb = (Math.Truncate(mb * 10)) / 10;
                }
                else
                {
                    mb = (Math.Truncate(mb * 100)) / 100;
                }

                retVal = string.Format("{0} MB", mb);
            }
            else if (capacity > divint)
            {
                double kb = capacity / (divint);

                if (bKeepInt || capacity > 100 * divint)
                {
                    kb = Math.Truncate(kb);
                }
                else if (capacity > 10 * divint)
                {
                    kb = (Math.Truncate(kb * 10)) / 10;
                }
                else
                {
                    kb = (Math.Truncate(kb * 100)) / 100;
                }

                retVal = string.Format("{0} KB", kb);
            }
            else
            {
                retVal = string.Format("{0} B", capacity);
            }

            return retVal;
        }

        public static bool IsExistError(Exception ex)
        {
            if (ex == null)
            {
                return false;
            }

            // Uses the HRESULT the runtime maps the exception to; a null exception gives false.
            if (Marshal.GetHRForException(ex) == existError)
            {
                return true;
            }

            return false;
        }

        #region Workaround for TBT drive serial number

        public static string TrimSerialNumber(string originalSN)
        {
            if (string.IsNullOrEmpty(originalSN))
            {
                return originalSN;
            }

            // A serial longer than 8 characters whose leading part (everything but the last 8) is
            // all '0' shrinks to its last 8 characters, so "000000001234ABCD" gives "1234ABCD".
            // Any other serial, and null or empty input, comes back unchanged.
            int len = originalSN.Length;
            if (len > 8)
            {
                string left = originalSN.Substring(len - 8);
                string right = originalSN.Substring(0, len - 8);

                //2015.06.14 修改成全部是0字符'0'代表是TBT卷
                if (right.Count(ch => ch == '0') == right.Length)
                {
                    return left;
                }
            }

            return originalSN;
        }

        //得到所有非U盘、光盘并且非TBT盘的盘符
        private static string _internalDrives = string.Empty;

        /// <summary>
        /// The result is lowercase logical disk names joined by commas, for example "c:,d:". A
        /// non-empty answer is cached in _internalDrives and returned until ClearInternalDrives
        /// empties it, while an empty answer is recomputed on each call.
        /// </summary>
        public static string GetInternalDrivers()
        {
            string retVal = string.Empty;

            if (!string.IsNullOrEmpty(_internalDrives))
            {
                return _internalDrives;
            }

            try
            {
                // Each Win32_DiskDrive with MediaType exactly "Fixed hard disk media" and a serial
                // not in TbtDrivesSN is walked through its Win32_DiskPartition associations to
                // their Win32_LogicalDisk names.
                using (System.Management.ManagementObjectSearcher searcher = new global::System.Management.ManagementObjectSearcher(string.Format("SELECT SerialNumber,Manufacturer, DeviceID, Model, PNPDeviceID, MediaType, Size from Win32_DiskDrive")))
                {
                    foreach (System.Management.ManagementObject disk in searcher.Get())
                    {
                        string mediaType = disk["MediaType"] as string;
                        string SN = disk["SerialNumber"] as string;
                        // string.Compare here is case-sensitive, so other spellings of the media
                        // type are excluded.
                        if (string.Compare(mediaType, "Fixed hard disk media") == 0 && TbtDrivesSN.FirstOrDefault(t => t == SN) == null)
                        {
                            foreach (System.Management.ManagementObject partition in disk.GetRelated("Win32_DiskPartition"))
                            {
                                foreach (System.Management.ManagementObject drv in partition.GetRelated("Win32_LogicalDisk"))
                                {
                                    string chk = drv["Name"].ToString().ToLower();
                                    retVal = retVal + chk + ",";
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            // A WMI failure keeps the names gathered so far. The trailing comma is removed, and
            // that partial list is cached like a full one.
            if (retVal.Length > 0 && retVal.LastIndexOf(",") == retVal.Length - 1)
            {
                retVal = retVal.Remove(retVal.Length - 1);
            }

            _internalDrives = retVal;
            return retVal;
        }

        /// <summary>
        /// Forces the next GetInternalDrivers call to query WMI again, for example after
        /// TbtDrivesSN changes.
        /// </summary>
        public static void ClearInternalDrives()
        {
            _internalDrives = string.Empty;
        }

        /// <summary>
        /// Serials excluded by GetInternalDrivers, compared by exact string match.
        /// </summary>
        public static List<string> TbtDrivesSN = new List<string>();

        public static void InsertTbtDriveSN(string sn)
        {
            // Null or empty serials are ignored and duplicates are not added; adding a serial does
            // not reset the GetInternalDrivers cache.
            if (string.IsNullOrEmpty(sn))
            {
                return;
            }

            if (TbtDrivesSN.FirstOrDefault(s => s == sn) == null)
            {
                TbtDrivesSN.Add(sn);
            }
        }

        #endregion

        #region 读卡器小工具

        public static List<String> MemoryCardDriveLetters = new List<string>();

        public static void InsertMemoryCardDriveLetter(string driveLetter)
        {
            if (string.IsNullOrEmpty(driveLetter))
            {
                return;
            }

            // Letters are stored as given and Contains matches them case-sensitively, so "E:" and
            // "e:" count as different entries.
            if (!MemoryCardDriveLetters.Contains(driveLetter))
            {
                MemoryCardDriveLetters.Add(driveLetter);
            }
        }

        #endregion

        #region R13.2 移除大U对SD/TF卡盘符的特殊处理

        public static List<String> UnsupportedDriveLetters = new List<string>();

        public static void AddUnsupportedDriveLetter(string driveLetter)
        {
            if (string.IsNullOrEmpty(driveLetter))
            {
                return;
            }

            // Same rules as InsertMemoryCardDriveLetter: empty input is ignored and only exact,
            // case-sensitive duplicates are skipped.
            if (!UnsupportedDriveLetters.Contains(driveLetter))
            {
                UnsupportedDriveLetters.Add(driveLetter);
            }
        }

        #endregion R13.2

        #region 系统Kernel32.dll文件版本

        /// <summary>
        /// Cache for GetSystemVersion; an empty value means the version has not been read yet.
        /// </summary>
        private static string _kernel32Version = string.Empty;

        public static string GetSystemVersion()
        {
            string tempVal = string.Empty;

            try
            {
                // Later calls return the cached text without touching the file system.
                if (!string.IsNullOrEmpty(_kernel32Version))
                {
                    return _kernel32Version;
                }

                //获取系统目录，一般是System32
                String system32 = Environment.SystemDirectory;

                //kernel32.dll是核心内核文件，正常情况下都是存在的
                system32 = Path.Combine(system32, "kernel32.dll");

                if (File.Exists(system32))
                {
                    //先备份到系统temp目录下，然后拿temp下的文件获取在Properties中显示的Version
                    string copyPath = Path.Combine(Environment.ExpandEnvironmentVariables("%temp%"), string.Format("kernel32_{0}.dll.tmp", System.Guid.NewGuid()));

                    //File::FileVersionInfo 类不支持直接访问被其他应用程序锁定的文件.所以要复制一份
                    File.Copy(system32, copyPath);

                    if (File.Exists(copyPath))
                    {
                        // The ProductVersion of the copy is read and the copy deleted; a null or
                        // empty version falls through to the OSVersion fallback below.
                        tempVal = System.Diagnostics.FileVersionInfo.GetVersionInfo(copyPath).ProductVersion;
                        File.Delete(copyPath);
                    }
                }
            }
            catch (Exception)
            {
            }

            if (string.IsNullOrEmpty(tempVal))
            {
                // Environment.OSVersion.Version supplies the fallback, which is also used when any
                // step above throws.
                tempVal = Environment.OSVersion.Version.ToString();
            }

            _kernel32Version = tempVal;

            return tempVal;
        }

        public static int CompareVersion(string version1, string version2)
        {
            // Returns -1, 0 or 1. A non-empty version beats a null or empty one, and two empty
            // ones are equal.
            if (string.IsNullOrEmpty(version1) || string.IsNullOrEmpty(version2))
            {
                if (!string.IsNullOrEmpty(version1))
                {
                    return 1;
                }

                if (!string.IsNullOrEmpty(version2))
                {
                    return -1;
                }

                return 0;
            }

            try
            {
                string[] arr1 = version1.Split(new char[] { '.' });
                string[] arr2 = version2.Split(new char[] { '.' });
                if (arr1 == null || arr2 == null)
                {
                    return (arr1 == null) ? ((arr2 == null) ? 0 : -1) : 1;
                }

                int retVal = 0;
                int minLength = Math.Min(arr1.Count(), arr2.Count());

                // Segments are compared as integers, so "6.10" beats "6.9", and an empty segment
                // counts as int.MinValue, below any number.
                for (int n = 0; n < minLength; n++)
                {
                    int v1 = string.IsNullOrEmpty(arr1[n]) ? int.MinValue : Int32.Parse(arr1[n]);
                    int v2 = string.IsNullOrEmpty(arr2[n]) ? int.MinValue : Int32.Parse(arr2[n]);

                    if (v1 != v2)
                    {
                        retVal = (v1 < v2) ? -1 : 1;
                        break;
                    }
                }

                // With an equal common prefix, the version with more segments is greater: "6.1"
                // against "6.1.0" gives -1.
                if (retVal == 0 && arr1.Count() != arr2.Count())
                {
                    retVal = arr1.Count() < arr2.Count() ? -1 : 1;
                }

                return retVal;
            }
            catch (Exception)
            {
                // A non-numeric or overflowing segment makes Int32.Parse throw, and the versions
                // are then reported equal.
                return 0;
            }
        }

        #endregion 系统Kernel32.dll文件版本

        #region 驱动器路径对应的卷标

        //返回指定路径的卷标信息
        //path’s example:"C:\\"
        public static string GetVolNameByDriveLetter(string letter)
        {
            // Needs at least two characters, and only the first two, such as "d:", are matched
            // against DriveInfo names.
            if (string.IsNullOrEmpty(letter) || letter.Length < 2)
            {
                return string.Empty;
            }

            try
            {
                string pathRoot = letter.Substring(0, 2).ToLower();

                var tmpdrive = System.IO.DriveInfo.GetDrives().FirstOrDefault(o => o.Name.ToLower().StartsWith(pathRoot));
                if (tmpdrive != null)
                {
                    // The label is paired with the whole input uppercased, so "d:\" on a drive
                    // labelled Data gives "Data (D:\)" and an empty label gives " (D:\)". Reading
                    // the label of a drive that is not ready throws, which is caught and gives an
                    // empty string.
                    return string.Format("{0} ({1})", tmpdrive.VolumeLabel, letter.ToUpper());
                }
            }
            catch (Exception)
            {
            }

            return string.Empty;
        }

        public static string GetVolumeName(string path)
        {
            if (path == null)
            {
                return null;
            }

            try
            {
                // The Win32 call below is reached only when GetVolNameByDriveLetter returned
                // empty: input under two characters, no DriveInfo match, or a failed read.
                string volName = GetVolNameByDriveLetter(path);
                if (!string.IsNullOrEmpty(volName))
                {
                    return volName;
                }

                UInt32 serialnumber;
                UInt32 componentlength;
                UInt32 flags;
                StringBuilder volumeLabel = new StringBuilder(256);
                StringBuilder fsType = new StringBuilder(256);

                FileFolderHelper.GetPathRoot(path);
                if (Kernel32API.GetVolumeInformation(FileFolderHelper.GetPathRoot(path), volumeLabel, (uint)(volumeLabel.Capacity - 1), out serialnumber, out componentlength, out flags, fsType, (uint)(fsType.Capacity - 1)))
                {
                    string vl = volumeLabel.ToString();

                    // Labels shorter than three characters are not used, and the path itself is
                    // returned through GetVolumeNameEx.
                    if (vl.Length >= 3)
                    {
                        vl = string.Format("{0} ({1})", vl.ToString(), path);

                        return vl;
                    }
                }
            }
            catch (Exception)
            {
            }

            return GetVolumeNameEx(path);
        }

        /// <summary>
        /// Hands back the path it is given on every branch.
        /// </summary>
        public static string GetVolumeNameEx(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return path;
            }

            try
            {
                return path;
            }
            catch
            {
            }

            return path;
        }

        #endregion

        #region 分区的卷唯一标识

        /// <summary>
        /// 根据分区盘符获取卷的唯一标识
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static long GetVolumnSNLong(string path)
        {
            try
            {
                // A bare "E:" gets a backslash so the volume root is "E:\".
                if (path.EndsWith(":"))
                {
                    path += "\\";
                }

                UInt32 serialnumber;
                UInt32 componentlength;
                UInt32 flags;
                StringBuilder volumeLabel = new StringBuilder(256);
                StringBuilder fsType = new StringBuilder(256);

                if (Kernel32API.GetVolumeInformation(FileFolderHelper.GetPathRoot(path), volumeLabel, (uint)(volumeLabel.Capacity - 1), out serialnumber, out componentlength, out flags, fsType, (uint)(fsType.Capacity - 1)))
                {
                    // The 32-bit volume serial widens to a non-negative long; a failed call, a
                    // null path or an exception gives 0.
                    return serialnumber;
                }
            }
            catch
            {

            }
            return 0;

        }

        #endregion

        #region 创建设备控制文件,建议使用其他方法 - 如桌面

        public static void SetFolderIcon(string folder, string iconPath)
        {
            try
            {
                if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
                {
                    return;
                }

                Kernel32API.LPSHFOLDERCUSTOMSETTINGS lpfcs = new Kernel32API.LPSHFOLDERCUSTOMSETTINGS();
                // Only the icon file field is marked valid, with icon index 0. The shell call's
                // result is not checked, and any exception is swallowed.
                lpfcs.dwMask = Kernel32API.FCSM_ICONFILE;
                lpfcs.pszIconFile = iconPath;
                lpfcs.iIconIndex = 0;

                const uint FCS_FORCEWRITE = 2;

                string path = folder;
                Kernel32API.SHGetSetFolderCustomSettings(
                     ref lpfcs, //指向一个LPSHFOLDERCUSTOMSETTINGS结构的指针 
                     path,   //需要设置的文件路径 
                                                    //FCS_FORCEWRITE     //如果是文件代表这个参数:如果dwWriteAction设为FCS_FORCEWRITE的话，即时文件夹是只读的，默认设置也将被应用，而不保留只读，这不同于设置文件的默认行为。
                     FCS_FORCEWRITE);  //dwWriteAction为FCS_READ时,把lpfcs的值改为配置信息 , 为FCS_WRITE的时候把lpfcs的值写入配置;dwWriteAction= 2 时即时文件夹是只读的，默认设置也将被应用，而不保留只读
            }
            catch (Exception)
            {
                //设置此控制文件失败，不影响进行。
            }
        }

        #endregion

        #region 操作系统相关的辅助方法

        /// <summary>
        /// 是否使用Win7操作系统
        /// </summary>
        /// <returns></returns>
        public static bool IsWin7()
        {
            try
            {
                // Compares the major.minor pair from GetSystemVersion, parsed with the invariant
                // culture. "6.1.7601.17514" becomes 6.1 and counts, while "10.0.19041.1" becomes
                // 10.0 and does not. Any version up to 6.1 returns true, and an unparsable one
                // returns false.
                string ver = GetSystemVerionShort();
                double id;
                if (double.TryParse(ver, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out id) && id <= 6.1)
                {
                    return true;
                }
            }
            catch (Exception)
            {
            }

            return false;
        }

        public static string GetSystemVerionShort()
        {
            string[] arVersion = GetSystemVersion().Split(new char[] { '.' });
            // Only a four-part version qualifies; any other shape returns an empty string, which
            // IsWin7 treats as false.
            if (arVersion.Length != 4)
            {
                return string.Empty;
            }

            return string.Format("{0}.{1}", arVersion[0], arVersion[1]);
        }

        #endregion

        #region 得到路径的驱动器类型

        /// <summary>
        /// 得到路径的驱动器类型
        /// </summary>
        /// <returns>路径的驱动器类型(path为null或空字符串时返回Unknown)</returns>
        public static System.IO.DriveType GetDriveType(string path)
        {
            System.IO.DriveType retVal = System.IO.DriveType.Unknown;

            if (string.IsNullOrEmpty(path))
            {
                return retVal;
            }

            // Only the first two characters are used, such as "C:" from "C:\data". A one-character
            // path throws ArgumentOutOfRangeException, which the ArgumentException handler
            // catches, giving Unknown.
            string strDrive = path.Substring(0, 2);

            try
            {
                // DriveInfo rejects text that is not a valid drive name with ArgumentException,
                // which also yields Unknown.
                System.IO.DriveInfo drv = new System.IO.DriveInfo(strDrive);

                return drv.DriveType;
            }
            catch (ArgumentNullException)
            {
                return retVal;
            }
            catch (ArgumentException)
            {
                return retVal;
            }
        }

        #endregion
    }
}
