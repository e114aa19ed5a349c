/*
 * Exception type reporting an asset whose audio cannot be used, following the usual exception
 * constructor pattern over NVException and marked serializable.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace SelleVan.AssetsManager
{
    [Serializable]
    public sealed class AssetNoAudioSupportException : SelleVan.Common.NVException
    {
        /// <summary>
        /// With no arguments a fixed default message is used; the other constructors pass the
        /// caller's message and inner exception to NVException unchanged.
        /// </summary>
        public AssetNoAudioSupportException()
            : base("The asset only include HD Audio.")
        {
        }

        public AssetNoAudioSupportException(String message)
            : base(message)
        {
        }

        public AssetNoAudioSupportException(String message, Exception inner)
            : base(message, inner)
        {
        }

        // Constructor should be protected for unsealed classes, private for sealed classes.
        private AssetNoAudioSupportException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
} // End of namespace SelleVan.AssetsManager
