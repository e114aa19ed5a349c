// Stand-in for the BurnAPI COM library: a recorder. There is no optical drive here: the disc in
// the tray is the folder <DiscRoot>/<recorder id>/disc. Opening the tray takes a written disc out
// (it is kept as disc-1, disc-2, ... beside it) and leaves a blank one in its place.
using System;
using System.IO;
using System.Linq;

namespace BurnAPILib
{
    internal class OpticalDevice : IOpticalDevice
    {
        /// <summary>A single-layer DVD: 4,700,372,992 bytes.</summary>
        internal const uint DiscBlocks = 2295104;
        internal const int BlockSize = 2048;
        private static readonly uint[] Speeds = { 2770, 5540, 11080, 22160 };

        private readonly string _id;
        private readonly string _folder;

        internal OpticalDevice(string id, string folder)
        {
            _id = id;
            _folder = folder;
            WriteSpeed = Speeds[Speeds.Length - 1];
        }

        /// <summary>The folder that holds what is written on the disc in the tray.</summary>
        internal string DiscFolder { get { return Path.Combine(_folder, "disc"); } }

        internal uint WriteSpeed { get; private set; }

        public string GetProductName()
        {
            return "BurnAPI recorder " + _id;
        }

        public void GetDiscStatus(out BurnAPIDiscStatus status, out BurnAPISessionStatus session)
        {
            session = BurnAPISessionStatus.BURNAPI_SESSION_STATUS_EMPTY;
            status = UsedBytes() == 0 && !HasEntries()
                ? BurnAPIDiscStatus.BURNAPI_DISC_STATUS_EMPTY
                : BurnAPIDiscStatus.BURNAPI_DISC_STATUS_NON_REWRITABLE;
        }

        public BurnAPIMediaType GetDiscType()
        {
            return BurnAPIMediaType.BURNAPI_MEDIA_DVD_R;
        }

        public void GetDiscCapacity(out uint total, out uint used, out uint free)
        {
            total = DiscBlocks;
            used = (uint)Math.Min(DiscBlocks, (UsedBytes() + BlockSize - 1) / BlockSize);
            free = total - used;
        }

        public void TrayMove(bool open)
        {
            if (!open || !HasEntries())
            {
                return;
            }
            var number = 1;
            while (Directory.Exists(Path.Combine(_folder, "disc-" + number)))
            {
                number++;
            }
            Directory.Move(DiscFolder, Path.Combine(_folder, "disc-" + number));
        }

        public uint[] GetCurrentWriteSpeeds()
        {
            return (uint[])Speeds.Clone();
        }

        public void SetWriteSpeed(uint speed)
        {
            WriteSpeed = speed;
        }

        private bool HasEntries()
        {
            return Directory.Exists(DiscFolder) && Directory.EnumerateFileSystemEntries(DiscFolder).Any();
        }

        private long UsedBytes()
        {
            if (!Directory.Exists(DiscFolder))
            {
                return 0;
            }
            return Directory.EnumerateFiles(DiscFolder, "*", SearchOption.AllDirectories).Sum(f => new FileInfo(f).Length);
        }
    }
}
