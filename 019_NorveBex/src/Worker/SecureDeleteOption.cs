/*
 * Holds one drive's secure-delete settings: the drive, the algorithm, whether to run it and a
 * total space. All values are fixed in the constructor, and ToString prints every value except the
 * drive.
 */
using System.IO;
using NorveBex.Model;

namespace NorveBex.Worker
{
    public class SecureDeleteOption
    {
        public SecureDeleteOption(DriveInfo driveInfo, SecureDeleteAlgorithm algorithm, bool secureDelete, long totalSpace)
        {
            DriveInfo = driveInfo;
            Algorithm = algorithm;
            SecureDelete = secureDelete;
            TotalSpace = totalSpace;
        }

        public DriveInfo DriveInfo { get; }

        public SecureDeleteAlgorithm Algorithm { get; }

        public bool SecureDelete { get; }

        public long TotalSpace { get; }

        public override string ToString() => $"SecureDelete={SecureDelete}, Algorithm={Algorithm}, TotalSpace={TotalSpace}";
    }
}
