/*
 * Plain data holder for one discovered device, exposing its description fields through IDevice.
 * Every property except OSVersion reads and writes a private backing field with no checks, so any
 * value, null included, is stored and returned unchanged. The constructor is internal, so only
 * code in this assembly constructs instances.
 */
using System;

namespace DesktopClientLib.DeviceFinder
{
    public class Device : IDevice
    {
        private String uuid;
        private String uri;
        private String friendlyName;
        private String manufacturer;
        private String modelDescription;
        private String modelName;
        private String modelNumber;
        private String serialNumber;
        private String iconUrl;
        private String product;
        private String brand;
        /// <summary>
        /// Holds the default value of DeviceType until Type is set, since the constructor assigns
        /// nothing.
        /// </summary>
        private DeviceType type;

        /// <summary>
        /// Internal, so code outside this assembly receives Device objects only from code inside
        /// it; every string field starts as null.
        /// </summary>
        internal Device()
        {
        }
        public String Uri
        {
            get
            {
                return uri;
            }
            set
            {
                uri = value;
            }
        }
        public DeviceType Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }
        public String Uuid
        {
            get
            {
                return uuid;
            }
            set
            {
                uuid = value;
            }
        }
        public String FriendlyName
        {
            get
            {
                return friendlyName;
            }
            set
            {
                friendlyName = value;
            }
        }
        public String Manufacturer
        {
            get
            {
                return manufacturer;
            }
            set
            {
                manufacturer = value;
            }
        }
        public String ModelDescription
        {
            get
            {
                return modelDescription;
            }
            set
            {
                modelDescription = value;
            }
        }
        public String ModelName
        {
            get
            {
                return modelName;
            }
            set
            {
                modelName = value;
            }
        }
        public String ModelNumber
        {
            get
            {
                return modelNumber;
            }
            set
            {
                modelNumber = value;
            }
        }
        public String SerialNumber
        {
            get
            {
                return serialNumber;
            }
            set
            {
                serialNumber = value;
            }
        }
        public String IconUrl
        {
            get
            {
                return iconUrl;
            }
            set
            {
                iconUrl = value;
            }
        }
        /// <summary>
        /// Producet reads and writes the product field; it is the only property here whose name
        /// differs from the field it uses.
        /// </summary>
        public String Producet
        {
            get
            {
                return product;
            }
            set
            {
                product = value;
            }
        }
        public String Brand
        {
            get
            {
                return brand;
            }
            set
            {
                brand = value;
            }
        }

        /// <summary>
        /// Auto-implemented, unlike the other properties, so it has no named field and starts as
        /// null.
        /// </summary>
        public String OSVersion {get; set;}
    }
}
