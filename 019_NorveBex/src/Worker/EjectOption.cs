/*
 * Whether to eject a drive after the job; ToString shows only the flag, not the drive.
 */
using System.IO;

namespace NorveBex.Worker
{
    public class EjectOption
    {
        public EjectOption(bool eject, DriveInfo driveInfo)
        {
            Eject = eject;
            DriveInfo = driveInfo;
        }

        public bool Eject { get; }

        public DriveInfo DriveInfo { get; }

        public override string ToString() => $"Eject={Eject}";
    }
}
