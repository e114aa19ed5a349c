using System;

namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// The path of a media object, as the metadata and thumbnail providers take it: a volume and
    /// the URI-escaped path on that volume, so that the path survives a change of drive letter.
    /// </summary>
    public interface IMediaPath
    {
        /// <summary>
        /// The volume the object lies on.
        /// </summary>
        IVolumeDescriptor Volume { get; }

        /// <summary>
        /// The URI-escaped path on the volume, '/'-separated, starting with '/'; a directory's ends with '/'.
        /// </summary>
        string PathOnVolume { get; }

        bool IsDirectory { get; }

        /// <summary>
        /// The file URI of the object where its volume is mounted now, or null when the volume is not mounted.
        /// </summary>
        Uri FindUri();

        /// <summary>
        /// As FindUri, with the names spelt as the file system holds them.
        /// </summary>
        Uri FindUriRealFileName();

        /// <summary>
        /// Whether the other path lies below this one on the same volume.
        /// </summary>
        bool IsAncestorOf(IMediaPath path);

        /// <summary>
        /// The object's last write time (UTC), or DateTime.MinValue when it can't be read.
        /// </summary>
        DateTime TryGetLastWriteTimeUtc();
    }
}
