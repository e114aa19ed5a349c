using System;

namespace Ellemex.Framework.MediaLibrary
{
    /// <summary>
    /// Bits of File.StateInternal beside <see cref="FileStates"/>.
    /// </summary>
    [Flags]
    public enum StateValues
    {
        None = 0,

        /// <summary>
        /// The file's content could not be read (File.ErrorState is not NoError).
        /// </summary>
        HasErrors = 0x40000
    }
}
