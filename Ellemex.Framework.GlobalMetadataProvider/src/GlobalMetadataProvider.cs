/*
 * Sits between the library and the global metadata store. Path-based calls turn media paths into
 * object ids through the path mapper and then read or write the store for one file version, chosen
 * by its last change time. A read can also fill a data receiver: reflection over its type finds
 * the marked members, whose keys decide what is fetched and where each value lands. Writes take
 * the sync lock, merge into what the store already holds for that version, store the result and
 * append the store's new change index to a list that callers read and clear. Calls this provider
 * has no means to serve throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Ellemex.Framework.ObjectIdPathMapper;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmContracts;
using Ellemex.Framework.SmmContracts.MediaLibrary;

namespace Ellemex.Framework.GlobalMetadataProvider
{
    /// <summary>
    /// Reads and stores the metadata of media objects in the global metadata store, finding the
    /// objects' ids through the path mapper, and fills the properties of a data receiver that are
    /// marked with <see cref="MetadataIdentifierAttribute"/>. The change index of each store is
    /// collected until the library takes them (GetChangeIndexes, ClearChangeIndexes). There is no
    /// metadata extractor here: what the store does not hold for a file version is not read from
    /// the file, whatever the update mode; only the media class of a picture, video or music file
    /// is then taken from its extension.
    /// </summary>
    [Export(typeof(IGlobalMetadataProvider))]
    public class GlobalMetadataProvider : IGlobalMetadataProvider
    {
        /// <summary>
        /// DeclaredOnly limits each type to its own members, so MarkedMembers climbs BaseType
        /// itself; NonPublic lets private members be marked too.
        /// </summary>
        private const BindingFlags MemberFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly IPropertyKey MediaClassKey = PropertyKeyFactory.Create(PredefinedPropertyKey.UPnPMetadataClass);
        /// <summary>
        /// Only these three kinds get a fallback class; any other guessed kind leaves the metadata
        /// as the store returned it.
        /// </summary>
        private static readonly Dictionary<MediaKind, string> MediaClasses = new Dictionary<MediaKind, string>
        {
            { MediaKind.Image, "object.item.imageItem" },
            { MediaKind.Video, "object.item.videoItem" },
            { MediaKind.Audio, "object.item.audioItem" },
        };

        /// <summary>
        /// Serializes the read-merge-store sequences and access to changeIndexes; plain reads
        /// through GetMetadata do not take it.
        /// </summary>
        private readonly object sync = new object();
        private readonly IGlobalMetadataStore store;
        private readonly IObjectIdPathMapper pathMapper;
        /// <summary>
        /// Grows by one per successful store or delete until ClearChangeIndexes.
        /// </summary>
        private readonly List<long> changeIndexes = new List<long>();

        [ImportingConstructor]
        public GlobalMetadataProvider(IGlobalMetadataStore store, IObjectIdPathMapper pathMapper)
        {
            if (store == null)
            {
                throw new ArgumentNullException("store");
            }
            if (pathMapper == null)
            {
                throw new ArgumentNullException("pathMapper");
            }
            this.store = store;
            this.pathMapper = pathMapper;
        }

        public long LastChangeMetadataIndex
        {
            get { return store.LastChangeIndex; }
        }

        public long LastChangePathMapperIndex
        {
            get
            {
                var mapper = pathMapper as PathMapper;
                // Answers 0 when the injected mapper is not a PathMapper.
                return mapper == null ? 0 : mapper.LastChangeIndex;
            }
        }

        public IObjectMetadata GetMetadata(IMediaPath mediaPath, IEnumerable<IPropertyKey> keySet, DateTime lastChangeTime, GmdsUpdate mode = GmdsUpdate.Immediate)
        {
            if (mediaPath == null)
            {
                throw new ArgumentNullException("mediaPath");
            }
            // The update mode is not used; lastChangeTime selects the file version.
            return store.GetMetadata(pathMapper.GetObjectId(mediaPath), lastChangeTime, keySet);
        }

        public IEnumerable<IObjectMetadata> GetManyMetadata(IEnumerable<IMediaPath> mediaPaths, IEnumerable<IPropertyKey> keySet, IEnumerable<DateTime> lastChangeTimes, GmdsUpdate mode)
        {
            // The update mode is not used here either.
            return GetManyMetadata(pathMapper.GetObjectIds(mediaPaths), keySet, lastChangeTimes);
        }

        /// <summary>
        /// One entry per id, in order; null where nothing is stored for that file version.
        /// </summary>
        public IEnumerable<IObjectMetadata> GetManyMetadata(IEnumerable<MediaObjectId> mediaObjectIds, IEnumerable<IPropertyKey> keySet, IEnumerable<DateTime> lastChangeTimes)
        {
            if (mediaObjectIds == null)
            {
                throw new ArgumentNullException("mediaObjectIds");
            }
            if (lastChangeTimes == null)
            {
                throw new ArgumentNullException("lastChangeTimes");
            }
            // Materialized once so every store call gets the same list instead of enumerating the
            // caller's sequence again; a null key set stays null.
            var keys = keySet == null ? null : keySet.ToList();
            // Zip stops at the shorter sequence, so three ids with two times give two entries;
            // ToList runs every lookup now rather than lazily.
            return mediaObjectIds.Zip(lastChangeTimes, (id, time) => store.GetMetadata(id, time, keys)).ToList();
        }

        public IObjectMetadata GetMetadataForOfflineFile(IMediaPath mediaPath, IEnumerable<IPropertyKey> keySet)
        {
            throw new NotSupportedException();
        }

        public IObjectMetadata GetMetadataForOfflineFile(MediaObjectId objectId, IEnumerable<IPropertyKey> keySet)
        {
            throw new NotSupportedException();
        }

        public IObjectMetadata AdvancedGetMetadata(IMediaPath mediaPath, object dataReceiver, DateTime lastChangeTime, GmdsUpdate mode = GmdsUpdate.Immediate)
        {
            if (dataReceiver == null)
            {
                throw new ArgumentNullException("dataReceiver");
            }
            // The receiver's marked keys decide which properties are fetched.
            IObjectMetadata metadata = GetMetadata(mediaPath, GetRequiredMetadata(dataReceiver.GetType()), lastChangeTime, mode);
            // With no extractor, the media class that the store lacks comes from the file's extension.
            string mediaClass;
            // The fallback applies only when the extension maps to one of the three kinds and no
            // class is stored; if the kind is guessed as Video and nothing is stored, new empty
            // metadata gets "object.item.videoItem".
            if (MediaClasses.TryGetValue(FileExtensions.GuessMediaKindByExtension(mediaPath.PathOnVolume), out mediaClass)
                && (metadata == null || !metadata.GeneralMetadata.HasProperty(MediaClassKey)))
            {
                metadata = metadata ?? store.CreateEmptyObjectMetadata();
                ((PropertyContainer)metadata.GeneralMetadata).SetString(MediaClassKey, mediaClass);
            }
            // Still null only when nothing is stored and no class could be guessed; the receiver
            // is then untouched and null is returned.
            if (metadata != null)
            {
                AssignMetadata(metadata, dataReceiver);
            }
            return metadata;
        }

        public IEnumerable<IPropertyKey> GetRequiredMetadata(Type typeOfDataReceiver)
        {
            if (typeOfDataReceiver == null)
            {
                throw new ArgumentNullException("typeOfDataReceiver");
            }
            // Collects the keys of every marked member across the type and its base types and
            // removes repeats.
            return MarkedMembers(typeOfDataReceiver).SelectMany(marked => marked.Value.Keys.Select(ToPropertyKey)).Distinct().ToList();
        }

        /// <summary>
        /// Sets each marked property to the value of its first key that the metadata holds (in the
        /// general metadata, or for Av in the first stream that holds it), converted by the marked
        /// converter or else to the property's type; calls each marked method (key, value) once for
        /// every value held under its keys.
        /// </summary>
        public void AssignMetadata(IObjectMetadata objectMetadata, object dataReceiver)
        {
            if (objectMetadata == null)
            {
                throw new ArgumentNullException("objectMetadata");
            }
            if (dataReceiver == null)
            {
                throw new ArgumentNullException("dataReceiver");
            }
            foreach (var marked in MarkedMembers(dataReceiver.GetType()))
            {
                MetadataIdentifierAttribute identifier = marked.Value;
                // Av reads every stream in index order, and a StreamCount of 0 leaves nothing to
                // assign; any other source reads only the general metadata.
                var containers = identifier.Source == MetadataSource.Av
                    ? Enumerable.Range(0, objectMetadata.StreamCount).Select(objectMetadata.GetStreamMetadata).ToList()
                    : new List<IPropertyContainer> { objectMetadata.GeneralMetadata };
                // A new converter is created per marked member on each call; passing true allows a
                // non-public parameterless constructor.
                var converter = identifier.ConverterType == null ? null : (IMetadataValueConverter)Activator.CreateInstance(identifier.ConverterType, true);
                // MarkedMembers yields only properties and methods, so exactly one of these two is
                // non-null.
                var method = marked.Key as MethodInfo;
                var property = marked.Key as PropertyInfo;
                // Keys are tried in the order the attribute lists them.
                foreach (IPropertyKey key in identifier.Keys.Select(ToPropertyKey))
                {
                    var holder = containers.FirstOrDefault(container => container.HasProperty(key));
                    if (method != null)
                    {
                        // A marked method takes (key, value), and the value is converted to the
                        // type of its second parameter.
                        Type valueType = method.GetParameters()[1].ParameterType;
                        // A method is called once for every container that holds the key, so two
                        // streams with the key give two calls, and the loop then goes on to the
                        // next key.
                        foreach (var container in containers.Where(container => container.HasProperty(key)))
                        {
                            method.Invoke(dataReceiver, new[] { key, Convert(converter, container.TryGetObject(key), key, valueType) });
                        }
                    }
                    else if (holder != null)
                    {
                        // A property takes the first key found and break skips the rest; if no key
                        // is held, the property keeps its current value. GetSetMethod(true) also
                        // finds a private setter.
                        property.GetSetMethod(true).Invoke(dataReceiver, new[] { Convert(converter, holder.TryGetObject(key), key, property.PropertyType) });
                        break;
                    }
                }
            }
        }

        public void AddAdder(IMetadataAdder adder)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Every store is written at once, so nothing waits to be written.
        /// </summary>
        public void ForceGmdsUpdate()
        {
        }

        public IEnumerable<long> GetChangeIndexes()
        {
            lock (sync)
            {
                // Returns a copy, so the caller can enumerate it outside the lock.
                return changeIndexes.ToList();
            }
        }

        public void ClearChangeIndexes()
        {
            lock (sync)
            {
                changeIndexes.Clear();
            }
        }

        public long StoreMetadata(IMediaPath mediaPath, IPropertyContainer propertiesToStore, DateTime lastChangeTime)
        {
            if (mediaPath == null)
            {
                throw new ArgumentNullException("mediaPath");
            }
            // The path overload always stores with no options.
            return StoreMetadata(pathMapper.GetObjectId(mediaPath), propertiesToStore, lastChangeTime, GmdpStoreOptions.None);
        }

        /// <summary>
        /// Adds the properties to those stored for this file version (a stored older version is
        /// replaced) and returns the change index of the store.
        /// </summary>
        public long StoreMetadata(MediaObjectId mediaObjectId, IPropertyContainer propertiesToStore, DateTime lastChangeTime, GmdpStoreOptions flags)
        {
            if (mediaObjectId == null)
            {
                throw new ArgumentNullException("mediaObjectId");
            }
            // A concrete PropertyContainer is required because its Keys are enumerated below.
            var properties = propertiesToStore as PropertyContainer;
            if (properties == null)
            {
                throw new ArgumentException("The properties must be held in a PropertyContainer.", "propertiesToStore");
            }
            lock (sync)
            {
                // Loading with an empty key set fetches what is stored for this version, or starts
                // from empty metadata when nothing is stored.
                IObjectMetadata metadata = store.GetMetadata(mediaObjectId, lastChangeTime, new IPropertyKey[0]) ?? store.CreateEmptyObjectMetadata();
                var general = (PropertyContainer)metadata.GeneralMetadata;
                foreach (var key in properties.Keys)
                {
                    // Incoming values overwrite the same keys, and keys not passed in keep their
                    // stored values.
                    general.SetObject(key, properties.TryGetObject(key));
                }
                // Records which file version the merged metadata belongs to.
                metadata.ExtractionInfo.FileModificationTime = lastChangeTime;
                // Holding sync keeps another write through this provider from landing between
                // Store and the read of LastChangeIndex.
                return StoreAndCollect(mediaObjectId, metadata);
            }
        }

        public long StoreMetadataForOfflineFile(MediaObjectId mediaObjectId, IPropertyContainer propertiesToStore)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Removes the properties from those stored for this file version and returns the change
        /// index; 0 when nothing is stored for this version.
        /// </summary>
        public long DeleteMetadataProperties(MediaObjectId mediaObjectId, IEnumerable<IPropertyKey> propertiesToDelete, DateTime lastChangeTime, GmdpStoreOptions options)
        {
            if (mediaObjectId == null)
            {
                throw new ArgumentNullException("mediaObjectId");
            }
            if (propertiesToDelete == null)
            {
                throw new ArgumentNullException("propertiesToDelete");
            }
            lock (sync)
            {
                // A result that is not an ObjectMetadata also gives 0, because DeletedKeys belongs
                // to the concrete type; the options argument is not used.
                var metadata = store.GetMetadata(mediaObjectId, lastChangeTime, new IPropertyKey[0]) as ObjectMetadata;
                if (metadata == null)
                {
                    return 0;
                }
                foreach (var key in propertiesToDelete)
                {
                    // Nothing is removed here: the store receives the metadata with these keys
                    // listed in DeletedKeys.
                    metadata.DeletedKeys.Add(key);
                }
                return StoreAndCollect(mediaObjectId, metadata);
            }
        }

        public long Rename(IMediaPath oldPath, IMediaPath newPath)
        {
            throw new NotSupportedException();
        }

        public long Move(IMediaPath oldPath, IMediaPath newPath)
        {
            throw new NotSupportedException();
        }

        public long Delete(IMediaPath mediaPath)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<long> DeleteRange(IEnumerable<IMediaPath> mediaPaths)
        {
            throw new NotSupportedException();
        }

        public void DeleteVolume(IMediaPath pathVolume, IEnumerable<MediaObjectId> mediaObjectIds)
        {
            throw new NotSupportedException();
        }

        public bool LicenseHasChanged()
        {
            throw new NotSupportedException();
        }

        public IEnumerable<KeyValuePair<object, IObjectMetadata>> GetChangedMetadata(long start, long end, IEnumerable<IPropertyKey> keySet, IEnumerable<IMetadataParameter> parameters)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<MediaObjectId> GetChangedObjectIds(long start, long end)
        {
            return store.GetChangedObjectIds(start, end);
        }

        public IEnumerable<IMovedFileInfo> GetMovedMediaFiles(long start, long end, IEnumerable<IMetadataParameter> parameters)
        {
            throw new NotSupportedException();
        }

        public string GetConfiguration(string key)
        {
            return store.GetConfiguration(key);
        }

        public void SetConfiguration(string key, string value)
        {
            store.SetConfiguration(key, value);
        }

        public IEnumerable<long> StoreMetadataBatch(IDictionary<MediaObjectId, Tuple<IPropertyContainer, DateTime>> metadataContainer, GmdpStoreOptions storeOptions)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Called only with sync held; the index read right after Store is the one this write
        /// produced.
        /// </summary>
        private long StoreAndCollect(MediaObjectId mediaObjectId, IObjectMetadata metadata)
        {
            store.Store(mediaObjectId, metadata);
            long index = store.LastChangeIndex;
            changeIndexes.Add(index);
            return index;
        }

        /// <summary>
        /// The properties and methods of the type and its base types that carry a MetadataIdentifierAttribute.
        /// </summary>
        private static IEnumerable<KeyValuePair<MemberInfo, MetadataIdentifierAttribute>> MarkedMembers(Type type)
        {
            // Walks from the given type up to, but not including, object, with the most derived
            // type first.
            for (Type current = type; current != null && current != typeof(object); current = current.BaseType)
            {
                foreach (MemberInfo member in current.GetProperties(MemberFlags).Cast<MemberInfo>().Concat(current.GetMethods(MemberFlags)))
                {
                    // With inherit false and DeclaredOnly, a property overridden and marked at two
                    // levels is yielded once per level; being an iterator, this reflection runs
                    // again on every enumeration.
                    var identifier = (MetadataIdentifierAttribute)Attribute.GetCustomAttribute(member, typeof(MetadataIdentifierAttribute), false);
                    if (identifier != null)
                    {
                        yield return new KeyValuePair<MemberInfo, MetadataIdentifierAttribute>(member, identifier);
                    }
                }
            }
        }

        private static IPropertyKey ToPropertyKey(object key)
        {
            // Enum values are tested before IPropertyKey and string; a string is taken as the name
            // of a custom key, and any other value throws.
            if (key is PredefinedPropertyKey)
            {
                return PropertyKeyFactory.Create((PredefinedPropertyKey)key);
            }
            if (key is ExtendedPropertyKey)
            {
                return PropertyKeyFactory.Create((ExtendedPropertyKey)key);
            }
            var propertyKey = key as IPropertyKey;
            if (propertyKey != null)
            {
                return propertyKey;
            }
            var name = key as string;
            if (name != null)
            {
                return PropertyKeyFactory.CreateFromCustomKey(name);
            }
            throw new ArgumentException("Not a metadata key: " + key, "key");
        }

        private static object Convert(IMetadataValueConverter converter, object value, IPropertyKey key, Type targetType)
        {
            // A converter, when given, takes over entirely, even for null values; the keyed
            // variant is also handed the key.
            if (converter != null)
            {
                var withKey = converter as IMetadataValueConverterWithKey;
                return withKey != null ? withKey.Convert(value, key) : converter.Convert(value);
            }
            // Null, and values already of the target type, pass through unchanged.
            if (value == null || targetType.IsInstanceOfType(value))
            {
                return value;
            }
            // A Nullable target converts to its underlying type: a stored long 5 bound for an int?
            // becomes int 5.
            Type type = Nullable.GetUnderlyingType(targetType) ?? targetType;
            if (type.IsEnum)
            {
                var text = value as string;
                // Strings are parsed by member name, ignoring case; numeric values are mapped with
                // ToObject.
                return text != null ? Enum.Parse(type, text, true) : Enum.ToObject(type, value);
            }
            // The invariant culture makes "1.5" parse the same on every machine; a value that
            // cannot convert throws out of AssignMetadata.
            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}
