using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmContracts;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.MediaLibrary;

namespace Elnolin.Sdk.ViewModels
{
    /// <summary>
    /// Reads what the info panel shows about the selected items. Inspectors are exported per media
    /// kind (<c>[ExportItemInfoInspector]</c>); among several, a specified one wins over a
    /// preferential one, which wins over the rest, and an ignored one hides the section.
    /// </summary>
    public abstract class ItemInfoInspector
    {
        /// <summary>
        /// Raised when the information that the inspector shows changed outside of it.
        /// </summary>
        public event EventHandler<ItemInfoChangedEventArgs> ItemInfoChanged;

        private readonly List<KeyValuePair<string, string>> itemsInfo = new List<KeyValuePair<string, string>>();

        /// <summary>
        /// The rows the last inspection found: label and value (a null value is a label only).
        /// </summary>
        public List<KeyValuePair<string, string>> ItemsInfo
        {
            get { return itemsInfo; }
        }

        public virtual bool IsSpecifiedInspector => false;

        public virtual bool IsPreferentialInspector => false;

        public virtual bool IsIgnoredInspector => false;

        /// <summary>
        /// Clears what the last inspection found.
        /// </summary>
        public abstract void Reset();

        /// <summary>
        /// Reads the items; true when there is something to show.
        /// </summary>
        public abstract bool Inspect(IEnumerable items);

        /// <summary>
        /// Reads the items given by their library file keys; true when there is something to show.
        /// </summary>
        public virtual bool Inspect2(IEnumerable<long> fileKeys)
        {
            return false;
        }

        /// <summary>
        /// Hands each item with the texts the inspector finds on it to <paramref name="func"/>.
        /// </summary>
        public virtual bool InspectItem(IEnumerable items, Action<object, IList<string>> func)
        {
            return false;
        }

        /// <summary>
        /// Lets the inspector take what it needs from the current view model before it is shown.
        /// </summary>
        public virtual void GetExtraDataFromViewModel()
        {
        }

        /// <summary>
        /// Adds a row; a row without a value is added only when <paramref name="addIfEmpty"/> is set.
        /// </summary>
        protected static void AddItemInfo(IList<KeyValuePair<string, string>> itemsInfo, string label, string value, bool addIfEmpty = false)
        {
            if (itemsInfo == null)
            {
                throw new ArgumentNullException("itemsInfo");
            }

            if (addIfEmpty || !string.IsNullOrEmpty(value))
            {
                itemsInfo.Add(new KeyValuePair<string, string>(label, value));
            }
        }

        /// <summary>
        /// The stream types of the metadata (the StreamType value of a stream).
        /// </summary>
        protected const string StreamTypeImage = "IMAGE";
        protected const string StreamTypeVideo = "VIDEO";
        protected const string StreamTypeAudio = "AUDIO";

        private static readonly IPropertyKey StreamTypeKey = PropertyKeyFactory.Create(PredefinedPropertyKey.StreamType);

        /// <summary>
        /// Reads the keys of the item from the metadata provider: the general metadata, or with a
        /// stream type, the first stream of that type. Null when there is no such metadata.
        /// </summary>
        protected static IPropertyContainer GetProperties(IMediaItem item, IPropertyKey[] keys, string streamType = null)
        {
            if (item == null || item.Uri == null || keys == null)
            {
                return null;
            }

            var provider = SmmComponents.GlobalMetadataProvider;
            if (provider == null)
            {
                return null;
            }

            var keySet = string.IsNullOrEmpty(streamType) ? keys : keys.Concat(new[] { StreamTypeKey }).ToArray();
            IObjectMetadata metadata;
            try
            {
                metadata = provider.GetMetadata(new MediaPath(item.Uri), keySet, item.FileModificationTime);
            }
            catch (SmmException)
            {
                return null;
            }

            if (metadata == null)
            {
                return null;
            }

            if (string.IsNullOrEmpty(streamType))
            {
                return metadata.GeneralMetadata;
            }

            for (int index = 0; index < metadata.StreamCount; index++)
            {
                var stream = metadata.GetStreamMetadata(index);
                var type = stream == null ? null : stream.TryGetObject(StreamTypeKey) as string;
                if (string.Equals(type, streamType, StringComparison.OrdinalIgnoreCase))
                {
                    return stream;
                }
            }

            return null;
        }

        /// <summary>
        /// The general metadata of each item, one container per item in the items' order (an empty
        /// one where an item has no metadata), read for the keys.
        /// </summary>
        protected static IEnumerable<IPropertyContainer> GetManyProperties(IEnumerable<IMediaItem> items, IPropertyKey[] keys)
        {
            return items.Select(item => GetProperties(item, keys) ?? new PropertyContainer()).ToList();
        }

        /// <summary>
        /// One value per key, in the order of the keys: the value that all items share, or null
        /// where an item lacks it or the items differ.
        /// </summary>
        protected static IList<object> GetEqualProperties(IEnumerable<IMediaItem> items, string streamType, IPropertyKey[] keys)
        {
            var values = new object[keys.Length];
            var isFirst = true;
            foreach (var item in items)
            {
                var properties = GetProperties(item, keys, streamType);
                for (int index = 0; index < keys.Length; index++)
                {
                    var value = properties == null ? null : properties.TryGetObject(keys[index]);
                    if (isFirst)
                    {
                        values[index] = value;
                    }
                    else if (values[index] != null && !values[index].Equals(value))
                    {
                        values[index] = null;
                    }
                }

                isFirst = false;
            }

            return values;
        }

        /// <summary>
        /// The location of an item on a device as the host describes it (device, volume, path); null
        /// where there is none, and the item's URI is shown. The SDK knows no devices: the hub's
        /// inspectors override it.
        /// </summary>
        protected virtual string AddDeviceRelatedInfo(IMediaItem item)
        {
            return null;
        }

        protected void ReportItemInfoChanged(ItemInfoChangedEventArgs e)
        {
            ItemInfoChanged?.Invoke(this, e);
        }
    }
}
