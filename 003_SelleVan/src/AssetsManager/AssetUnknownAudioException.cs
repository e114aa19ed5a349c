using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace SelleVan.AssetsManager
{
    /// <summary>
    /// Unlike the sibling exceptions this class has no Serializable attribute, although it still
    /// declares a serialization constructor.
    /// </summary>
    public sealed class AssetUnknownAudioException : SelleVan.Common.NVException
    {
        /// <summary>
        /// The default message states the reason, so callers may throw it without text.
        /// </summary>
        public AssetUnknownAudioException()
            : base("Unsupported audio format")
        {
        }

        public AssetUnknownAudioException(String message)
            : base(message)
        {
        }

        public AssetUnknownAudioException(String message, Exception inner)
            : base(message, inner)
        {
        }

        // Constructor should be protected for unsealed classes, private for sealed classes.
        private AssetUnknownAudioException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
} // End of namespace SelleVan.AssetsManager
