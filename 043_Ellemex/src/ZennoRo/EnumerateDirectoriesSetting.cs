/*
 * Holds which drive types directory enumeration should consider. They are exposed through a shared
 * Default instance that is created on first access and reused afterwards.
 */
using System.Collections.Generic;
using System.IO;

namespace ZennoRo
{
    public class EnumerateDirectoriesSetting
    {
        private static EnumerateDirectoriesSetting defaultSetting;
        public static EnumerateDirectoriesSetting Default
        {
            get
            {
                if (defaultSetting == null)
                {
                    defaultSetting = new EnumerateDirectoriesSetting();
                }
                return defaultSetting;
            }
        }

        /// <summary>
        /// Starts with fixed, removable and network drives. Default shares this one list, so edits
        /// made through it affect every caller of Default.
        /// </summary>
        private List<DriveType?> driveTypes = new List<DriveType?>() { DriveType.Fixed, DriveType.Removable, DriveType.Network };
        public List<DriveType?> DriveTypes
        {
            get
            {
                return driveTypes;
            }
            set
            {
                driveTypes = value;
            }
        }
    }
}
