/*
 * Holds the per-device state that AirLinkService keeps: identity from the connection, descriptive
 * fields from the base-info reply, and the pairing code and flag used during authorization.
 */
using System.Collections.Generic;

namespace AirLinkService.Model
{
    class DeviceInfo
    {
        public DeviceInfo()
        {
            // Created here and given a private setter, so Storages is never null.
            Storages = new List<StorageInfo>();
        }

        public uint Id { get; set; }
        public string UniqueId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string DeviceJson { get; set; }

        public string DetailJson { get; set; }
        public IList<StorageInfo> Storages { get; private set; }

        /// <summary>
        /// The pending verification code; null or empty when none is outstanding, and cleared after
        /// a successful verify.
        /// </summary>
        public string AuthoNum { get; set; }

        /// <summary>
        /// Set once the device sends the matching code; gates resending server info.
        /// </summary>
        public bool IsAuthorized { get; set; }
    }

    class StorageInfo
    {
        public string Json { get; set; }

        public double FullCapacity { get; set; }

        public double EmptyCapacity { get; set; }

        public string PhotoNum { get; set; }
        public string PhotoSize { get; set; }

        public string VideoNum { get; set; }
        public string VideoSize { get; set; }

        public string AudioNum { get; set; }
        public string AutoSize { get; set; }

        public string Storage { get; set; }
    }
}
