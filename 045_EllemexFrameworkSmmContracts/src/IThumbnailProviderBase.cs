using System;

namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// What every thumbnail provider does.
    /// </summary>
    public interface IThumbnailProviderBase
    {
        /// <summary>
        /// Whether a current thumbnail of the size is stored for the file at this modification time.
        /// </summary>
        bool IsThumbnailExisting(IMediaPath sourceFile, ThumbnailSize size, DateTime fileModificationTime);

        /// <summary>
        /// Writes the gathered metadata changes to the metadata store now.
        /// </summary>
        void ForceGmdsUpdate();
    }
}
