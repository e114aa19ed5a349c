/*
 * Exception type reporting an asset protected by DRM, following the usual exception constructor
 * pattern over NVException and marked serializable.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace SelleVan.AssetsManager
{
    [Serializable]
    public sealed class AssetProtectedByDRMException : SelleVan.Common.NVException
    {
        /// <summary>
        /// Supplies a fixed default message when none is given; the other overloads pass the
        /// message and inner exception through unchanged.
        /// </summary>
        public AssetProtectedByDRMException()
            : base("The asset pretected by DRM.")
        {
        }

        public AssetProtectedByDRMException(String message)
            : base(message)
        {
        }

        public AssetProtectedByDRMException(String message, Exception inner)
            : base(message, inner)
        {
        }

        // Constructor should be protected for unsealed classes, private for sealed classes.
        private AssetProtectedByDRMException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
} // End of namespace SelleVan.AssetsManager
