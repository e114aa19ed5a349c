/*
 * Runs GlobalMetadataProvider over a real GlobalMetadataStoreCore and PathMapper, each backed by
 * its own database file in a fresh temporary folder. Metadata is stored through the provider under
 * a path and read back into Receiver. Receiver's properties and one method carry
 * MetadataIdentifier attributes naming a key, an optional fallback key, a converter, or the Av
 * source for per-stream values. Tests also reach past the provider into the store through the
 * mapper's object id, to add streams the way an extraction would. They then check change indexes
 * and key deletion.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ellemex.Framework.GlobalMetadataStore;
using Ellemex.Framework.ObjectIdPathMapper;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmBasics.Helper;
using Ellemex.Framework.SmmContracts;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Xunit;

namespace Ellemex.Framework.GlobalMetadataProvider.Tests
{
    public class GlobalMetadataProviderTests : IDisposable
    {
        /// <summary>
        /// One fixed file modification time is shared by every store and read, so stored and
        /// requested versions match unless a test shifts it.
        /// </summary>
        private static readonly DateTime Modified = new DateTime(2022, 7, 1, 8, 0, 0, DateTimeKind.Utc);
        private readonly string folder = Path.Combine(Path.GetTempPath(), "gmdp-" + Guid.NewGuid().ToString("N"));
        private readonly GlobalMetadataStoreCore store;
        private readonly PathMapper mapper;
        private readonly GlobalMetadataProvider provider;

        public GlobalMetadataProviderTests()
        {
            store = new GlobalMetadataStoreCore(Path.Combine(folder, "smm_gmds.db"), null);
            mapper = new PathMapper(Path.Combine(folder, "PathMapper.db"), null);
            provider = new GlobalMetadataProvider(store, mapper);
        }

        /// <summary>
        /// The mapper and store are disposed before the folder is deleted so their database files
        /// are closed. An IOException during the deletion is swallowed.
        /// </summary>
        public void Dispose()
        {
            mapper.Dispose();
            store.Dispose();
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }

        /// <summary>
        /// The test expects the keyed overload to be used. For the stored value "trip" it yields
        /// "TRIP@" followed by the Album key's numeric value.
        /// </summary>
        private sealed class UpperConverter : IMetadataValueConverterWithKey
        {
            public object Convert(object value) { return null; }
            public object Convert(object value, IPropertyKey key) { return ((string)value).ToUpperInvariant() + "@" + key.Key; }
        }

        /// <summary>
        /// Title sits on a base class with a private setter, and the first test still sees it
        /// filled, so inherited members are reached too.
        /// </summary>
        private class ReceiverBase
        {
            [MetadataIdentifier(PredefinedPropertyKey.Title)]
            public string Title { get; private set; }
        }

        private sealed class Receiver : ReceiverBase
        {
            public readonly List<string> Formats = new List<string>();

            /// <summary>
            /// Only DateTime is stored in the first test, yet Taken receives it, so the second key
            /// serves when the first one is absent.
            /// </summary>
            [MetadataIdentifier(PredefinedPropertyKey.DateTimeOriginal, PredefinedPropertyKey.DateTime)]
            public DateTime Taken { get; private set; }

            [MetadataIdentifier(PredefinedPropertyKey.Rating)]
            public int Rating { get; private set; }

            [MetadataIdentifier(PredefinedPropertyKey.Album, ConverterType = typeof(UpperConverter))]
            public string Album { get; private set; }

            [MetadataIdentifier(PredefinedPropertyKey.AspectRatio, Source = MetadataSource.Av)]
            public float AspectRatio { get; private set; }

            /// <summary>
            /// A method target is called once per stream that carries StreamFormat, in stream
            /// order. The test checks this as h264 then aac.
            /// </summary>
            [MetadataIdentifier(PredefinedPropertyKey.StreamFormat, Source = MetadataSource.Av)]
            public void AddStream(IPropertyKey key, string format) { Formats.Add(format); }

            /// <summary>
            /// The converter turns the stored UPnP class string into a MediaKind, for example a
            /// music track class into MediaKind.Audio.
            /// </summary>
            [MetadataIdentifier(PredefinedPropertyKey.UPnPMetadataClass, ConverterType = typeof(UPnPMediaClassToMediaKindConverter))]
            public MediaKind Kind { get; private set; }
        }

        private static IPropertyKey Key(PredefinedPropertyKey key)
        {
            return PropertyKeyFactory.Create(key);
        }

        [Fact]
        public void AdvancedGetMetadata_FillsTheMarkedMembers_FromWhatWasStored()
        {
            var path = new MediaPath(Path.Combine(folder, "photo.jpg"), false);
            var properties = new PropertyContainer();
            properties.SetString(Key(PredefinedPropertyKey.Title), "Sunset");
            properties.SetObject(Key(PredefinedPropertyKey.DateTime), new DateTime(2019, 1, 2));
            properties.SetDouble(Key(PredefinedPropertyKey.Rating), 4.0);
            properties.SetString(Key(PredefinedPropertyKey.Album), "trip");
            // StoreMetadata returns a change index, which must later appear in GetChangeIndexes.
            long index = provider.StoreMetadata(path, properties, Modified);

            // The streams come from the store, where an extraction would put them.
            var id = mapper.GetObjectId(path);
            // The store returns an ObjectMetadata for the same id and modification time. Streams
            // added to it and stored again are what AdvancedGetMetadata later reads.
            var metadata = (ObjectMetadata)store.GetMetadata(id, Modified, null);
            metadata.AddStream().SetString(Key(PredefinedPropertyKey.StreamFormat), "h264");
            var audio = metadata.AddStream();
            audio.SetString(Key(PredefinedPropertyKey.StreamFormat), "aac");
            // Only stream 0 gets an aspect ratio, and the double 1.5 reaches the float property as
            // 1.5f.
            metadata.GetStreamMetadata(0).SetDouble(Key(PredefinedPropertyKey.AspectRatio), 1.5);
            store.Store(id, metadata);

            var receiver = new Receiver();
            Assert.NotNull(provider.AdvancedGetMetadata(path, receiver, Modified));

            Assert.Equal("Sunset", receiver.Title);
            Assert.Equal(new DateTime(2019, 1, 2), receiver.Taken);
            // Rating was stored as the double 4.0 and comes back in the int property as 4.
            Assert.Equal(4, receiver.Rating);
            Assert.Equal("TRIP@" + (int)PredefinedPropertyKey.Album, receiver.Album);
            Assert.Equal(1.5f, receiver.AspectRatio);
            Assert.Equal(new[] { "h264", "aac" }, receiver.Formats);
            Assert.Contains(index, provider.GetChangeIndexes());
            // GetRequiredMetadata lists the keys that Receiver's attributes ask for, including the
            // Av stream key used by the method target.
            Assert.Contains(Key(PredefinedPropertyKey.StreamFormat), provider.GetRequiredMetadata(typeof(Receiver)));
        }

        [Fact]
        public void AFileVersionWithNothingStored_GetsOnlyTheMediaClassOfAMediaExtension()
        {
            var receiver = new Receiver();
            // With nothing stored, a .txt path returns null. A .jpg path returns non-null with
            // only Kind set from its extension, leaving Title null.
            Assert.Null(provider.AdvancedGetMetadata(new MediaPath(Path.Combine(folder, "notes.txt"), false), receiver, Modified));

            Assert.NotNull(provider.AdvancedGetMetadata(new MediaPath(Path.Combine(folder, "new.jpg"), false), receiver, Modified));
            Assert.Equal(MediaKind.Image, receiver.Kind);
            Assert.Null(receiver.Title);

            // A stored media class is kept whatever the extension.
            var song = new MediaPath(Path.Combine(folder, "song.jpg"), false);
            var properties = new PropertyContainer();
            properties.SetString(Key(PredefinedPropertyKey.UPnPMetadataClass), "object.item.audioItem.musicTrack");
            provider.StoreMetadata(song, properties, Modified);
            // The stored audio class wins over the .jpg extension, so Kind changes from Image to
            // Audio on the same receiver.
            provider.AdvancedGetMetadata(song, receiver, Modified);
            Assert.Equal(MediaKind.Audio, receiver.Kind);
        }

        [Fact]
        public void DeleteMetadataProperties_RemovesOnlyTheGivenKeys()
        {
            var path = new MediaPath(Path.Combine(folder, "song.mp3"), false);
            var properties = new PropertyContainer();
            properties.SetString(Key(PredefinedPropertyKey.Title), "Song");
            properties.SetString(Key(PredefinedPropertyKey.Album), "Album");
            provider.StoreMetadata(path, properties, Modified);
            var id = mapper.GetObjectId(path);

            // Removing Album alone returns a change index equal to the provider's
            // LastChangeMetadataIndex, while Title stays stored.
            long index = provider.DeleteMetadataProperties(id, new[] { Key(PredefinedPropertyKey.Album) }, Modified, GmdpStoreOptions.None);

            var left = provider.GetManyMetadata(new[] { id }, null, new[] { Modified }).Single();
            Assert.True(left.GeneralMetadata.HasProperty(Key(PredefinedPropertyKey.Title)));
            Assert.False(left.GeneralMetadata.HasProperty(Key(PredefinedPropertyKey.Album)));
            Assert.Equal(provider.LastChangeMetadataIndex, index);
            // A modification time one day later has no stored version, so the deletion there
            // returns 0.
            Assert.Equal(0, provider.DeleteMetadataProperties(id, new[] { Key(PredefinedPropertyKey.Title) }, Modified.AddDays(1), GmdpStoreOptions.None));
        }
    }
}
