/*
 * Immutable format choices for one drive, set once through the constructor.
 */
using System.IO;
using NorveBex.Model;

namespace NorveBex.Worker
{
    public class FormatOption
    {
        /// <summary>
        /// fullFormat false means a quick format; FormatWorker passes the inverse of this flag to
        /// the engine.
        /// </summary>
        public FormatOption(string volumeLabel, DriveInfo driveInfo, bool format, bool fullFormat, FileSystem fileSystem)
        {
            VolumeLabel = volumeLabel;
            DriveInfo = driveInfo;
            Format = format;
            FullFormat = fullFormat;
            FileSystem = fileSystem;
        }

        public string VolumeLabel { get; }

        public DriveInfo DriveInfo { get; }

        public bool Format { get; }

        public bool FullFormat { get; }

        public FileSystem FileSystem { get; }

        /// <summary>
        /// The null-conditional keeps ToString working when no drive is given.
        /// </summary>
        public override string ToString() => $"Drive={DriveInfo?.Name}, Format={Format}, FullFormat={FullFormat}, FileSystem={FileSystem}, Label={VolumeLabel}";
    }
}
