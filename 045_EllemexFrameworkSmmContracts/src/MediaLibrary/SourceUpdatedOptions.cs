using System;

namespace Ellemex.Framework.SmmContracts.MediaLibrary
{
    /// <summary>
    /// How a media item's source file was updated; passed to SourceUpdated.
    /// </summary>
    [Flags]
    public enum SourceUpdatedOptions
    {
        None = 0x0,
    }
}
