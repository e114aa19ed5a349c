/*
 * Describes one target that media can be played to: its name, identifiers, format support flags,
 * playable media kinds, and selection and availability state. Identity rests only on Name,
 * DeviceId, Category and CategoryId, which Equals, GetHashCode and the == operator all compare.
 * Two items that differ only in flags or media kinds therefore count as equal. Two shared items
 * are built lazily on first access: Local for this computer, and NullItem as a placeholder with no
 * playable media kinds. Clone and the copying constructor produce a separate item carrying the
 * same values, including IsSelected.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using MediaController.PlayTo;
using Ellemex.Framework.SmmBasics.Helper;
using Ellemex.Framework.SmmContracts.MediaLibrary;

namespace Elnolin.Sdk.Helper
{
    public class PlayToDeviceItem : IEquatable<IPlayToDeviceItem>, IPlayToDeviceItem
    {
        /// <summary>
        /// Display name for the local item, read from the string resources when the type is first
        /// initialized.
        /// </summary>
        private static readonly string LocalComputerName = Resources.Strings.IDS_DLNA_MY_COMPUTER;

        /// <summary>
        /// Together with Category "Local", this id is what IsLocal tests for; being public, it can
        /// be compared against outside this class.
        /// </summary>
        public const string LocalDeviceId = "My Computer-F47E9";
        private const string LocalCategoryName = "Local";
        private const string LocalModelDescription = "Local";
        /// <summary>
        /// Cache for the Local property, filled on first read.
        /// </summary>
        private static PlayToDeviceItem local = null;

        private const string NullComputerName = "(NullDevice)";
        private const string NullDeviceId = "NullDevice-F47E9";
        private const string NullCategoryName = "Local";
        private const string NullModelDescription = "Null";
        /// <summary>
        /// Cache for the NullItem property, filled on first read.
        /// </summary>
        private static PlayToDeviceItem nullItem = null;

        /// <summary>
        /// Name, deviceId, category, categoryId and playableMediaKinds must be non-null or
        /// ArgumentNullException is thrown; modelDescription is stored unchecked and may be null.
        /// The trailing flags default to available, a device, and not NSP.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "NSP")]
        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
        public PlayToDeviceItem(
            string name,
            string deviceId,
            string category,
            string categoryId,
            string modelDescription,
            bool supportMKV,
            bool supportMP3,
            IEnumerable<MediaKind> playableMediaKinds,
            bool isAvailable = true,
            bool isDevice = true,
            bool isNSP = false)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            Name = name;

            if (deviceId == null)
            {
                throw new ArgumentNullException("deviceId");
            }

            DeviceId = deviceId;

            if (category == null)
            {
                throw new ArgumentNullException("category");
            }

            Category = category;

            if (categoryId == null)
            {
                throw new ArgumentNullException("categoryId");
            }

            CategoryId = categoryId;
            ModelDescription = modelDescription;

            SupportMKV = supportMKV;
            SupportMP3 = supportMP3;

            if (playableMediaKinds == null)
            {
                throw new ArgumentNullException("playableMediaKinds");
            }

            // ToList takes a snapshot, so later changes to the caller's sequence do not show
            // through PlayableMediaKinds.
            PlayableMediaKinds = playableMediaKinds.ToList();

            IsAvailable = isAvailable;
            IsDevice = isDevice;
            IsNSP = isNSP;
        }

        public PlayToDeviceItem(IPlayToDeviceItem other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }

            Name = other.Name;
            DeviceId = other.DeviceId;
            Category = other.Category;
            CategoryId = other.CategoryId;
            ModelDescription = other.ModelDescription;
            SupportMKV = other.SupportMKV;
            SupportMP3 = other.SupportMP3;
            // Unlike the other constructor, the sequence is assigned as is, so the copy and the
            // original refer to the same PlayableMediaKinds object.
            PlayableMediaKinds = other.PlayableMediaKinds;
            // IsSelected is carried over here, while the other constructor leaves it false.
            IsSelected = other.IsSelected;
            IsAvailable = other.IsAvailable;
            IsDevice = other.IsDevice;
            IsNSP = other.IsNSP;
        }

        public string Name { get; private set; }
        public string DeviceId { get; private set; }
        public string Category { get; private set; }
        public string CategoryId { get; private set; }
        public string ModelDescription { get; private set; }
        public bool SupportMKV { get; set; }
        public bool SupportMP3 { get; set; }
        public IEnumerable<MediaKind> PlayableMediaKinds { get; private set; }
        /// <summary>
        /// Writable only from within this assembly; it starts false unless copied from another
        /// item.
        /// </summary>
        public bool IsSelected { get; internal set; }

        public bool IsLocal
        {
            get
            {
                // Both parts must match: NullItem also has category "Local" but a different
                // DeviceId, so its IsLocal is false.
                return Category.Equals(LocalCategoryName) && DeviceId.Equals(LocalDeviceId);
            }
        }

        public bool IsAvailable { get; set; }
        public bool IsDevice { get; set; }
        public bool IsNSP { get; set; }

        public PlayToDeviceItem Clone()
        {
            return new PlayToDeviceItem(this);
        }

        public static PlayToDeviceItem Local
        {
            get
            {
                if (local == null)
                {
                    // Category and CategoryId are both "Local", and the playable kinds come from
                    // PlayToModel.MainMediaKinds.
                    local = new PlayToDeviceItem(
                        LocalComputerName,
                        LocalDeviceId,
                        LocalCategoryName,
                        LocalCategoryName,
                        LocalModelDescription,
                        false, // supportMKV
                        false, // supportMP3
                        PlayToModel.MainMediaKinds,
                        true,
                        true, // isDevice
                        false); // isNSP
                }

                return local;
            }
        }

        public static PlayToDeviceItem NullItem
        {
            get
            {
                if (nullItem == null)
                {
                    // An empty MediaKind array means this placeholder can play nothing, while it
                    // still reports itself available and a device.
                    nullItem = new PlayToDeviceItem(
                        NullComputerName,
                        NullDeviceId,
                        NullCategoryName,
                        NullCategoryName,
                        NullModelDescription,
                        false, // supportMKV
                        false, // supportMP3
                        new MediaKind[0],
                        true,
                        true, // isDevice
                        false); // isNSP
                }

                return nullItem;
            }
        }

        public bool Equals(IPlayToDeviceItem other)
        {
            // ModelDescription, the support flags, the media kinds and the state flags are
            // ignored; a null other gives false.
            return other != null &&
                Name == other.Name &&
                DeviceId == other.DeviceId &&
                Category == other.Category &&
                CategoryId == other.CategoryId;
        }

        public override bool Equals(object obj)
        {
            // The as cast yields null for any object that is not a PlayToDeviceItem, including
            // other IPlayToDeviceItem implementations. Those therefore compare unequal here, even
            // when Equals(IPlayToDeviceItem) would match them.
            return Equals(obj as PlayToDeviceItem);
        }

        public override int GetHashCode()
        {
            int retVal = 0;
            // Sums the hashes of the same four strings Equals compares, so equal items hash alike;
            // a null string adds nothing.
            foreach (string s in new[] { Name, DeviceId, Category, CategoryId })
            {
                if (s != null)
                {
                    retVal += s.GetHashCode();
                }
            }

            return retVal;
        }

        public static bool operator ==(PlayToDeviceItem first, IPlayToDeviceItem second)
        {
            // A null left side equals only a null right side; otherwise the comparison goes to
            // Equals(IPlayToDeviceItem).
            if (ReferenceEquals(first, null))
            {
                return ReferenceEquals(second, null);
            }

            return first.Equals(second);
        }

        public static bool operator !=(PlayToDeviceItem first, IPlayToDeviceItem second)
        {
            return !(first == second);
        }

        public override string ToString()
        {
            // For example, a Name of "Living Room TV Upstairs" becomes "Living Room TV" and
            // LocalDeviceId becomes "My Co"; shorter values are used whole.
            string name = Name.Length > 14 ? Name.Substring(0, 14) : Name;
            string idSubString = DeviceId.Length > 5 ? DeviceId.Substring(0, 5) : DeviceId;
            return string.Format(CultureInfo.CurrentCulture, "{0}, X:{1}, Id:{2}", name, DebugHelper.DebugString(IsSelected), idSubString);
        }
    }
}
