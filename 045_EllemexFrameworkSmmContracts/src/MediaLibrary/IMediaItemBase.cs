using System;

namespace Ellemex.Framework.SmmContracts.MediaLibrary
{
    /// <summary>
    /// The smallest contract for a media item: its kind and where it lives.
    /// </summary>
    public interface IMediaItemBase
    {
        MediaKind MediaKind { get; }

        Uri Uri { get; }
    }
}
