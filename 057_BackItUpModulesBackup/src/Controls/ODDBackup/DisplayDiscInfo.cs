/*
 * A plain data holder that pairs a numeric ID and a name with a native device record.
 */
using System;

namespace BackItUp.Modules.Backup.Controls.ODDBackup
{
    public class DisplayDiscInfo
    {

        #region Properties

        public uint ID { get; set; }

        public String Name { get; set; }

        public BIUCore.Native.DeviceInfo DeviceInfo { get; set; }

        #endregion

    }
}
