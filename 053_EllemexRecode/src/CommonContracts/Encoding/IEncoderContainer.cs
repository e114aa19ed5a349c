using System;

namespace Ellemex.Recode.CommonContracts.Encoding
{
    public interface IEncoderContainer
    {
        /// <summary>
        /// The encoder of a media item (a file or a title).
        /// </summary>
        IEncoder this[IItem mediaItem] { get; }
    }
}
