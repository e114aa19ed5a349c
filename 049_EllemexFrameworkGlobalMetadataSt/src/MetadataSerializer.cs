/*
 * Turns the properties of an object's metadata into byte blobs with BinaryWriter and rebuilds them
 * with BinaryReader, both using UTF-8. The property blob holds a container count, then for each
 * container a key count and pairs of key text and tagged value, with the general container first
 * and each stream after it. The source-type blob is a flat count followed by pairs of key text and
 * source number. Each writer and its reader must keep the same field order, because nothing in the
 * blob marks where a field ends except its own length prefix or tag.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmContracts;

namespace Ellemex.Framework.GlobalMetadataStore
{
    /// <summary>
    /// Writes the properties of an object's metadata into the blobs of its MediaObject row and reads
    /// them back: the Metadata blob holds the general properties and then those of each stream, the
    /// SourceTypes blob the source of each property. A property is its key's text and a typed value.
    /// </summary>
    static class MetadataSerializer
    {
        /// <summary>
        /// The tag byte written before each value is this enum's number, from Null as 0 to
        /// Dimension as 9 in declaration order. Reordering or inserting members changes what stored
        /// blobs decode to.
        /// </summary>
        private enum ValueType : byte
        {
            Null,
            String,
            Boolean,
            Int32,
            Int64,
            Double,
            Single,
            DateTime,
            Bytes,
            Dimension
        }

        public static byte[] WriteProperties(PropertyContainer general, IEnumerable<PropertyContainer> streams)
        {
            // The general container always comes first, so ReadProperties can send the first
            // container back to GeneralMetadata. With one general container and two streams, the
            // count written is 3.
            var containers = new[] { general }.Concat(streams).ToList();
            using (var output = new MemoryStream())
            using (var writer = new BinaryWriter(output, Encoding.UTF8))
            {
                writer.Write(containers.Count);
                foreach (var container in containers)
                {
                    var keys = container.Keys.ToList();
                    writer.Write(keys.Count);
                    foreach (var key in keys)
                    {
                        // BinaryWriter prefixes the key text with its length. ReadProperties turns
                        // it back into a key with PropertyKeyFactory.Parse, so a key's ToString
                        // must give text that Parse accepts.
                        writer.Write(key.ToString());
                        // A null from TryGetObject is stored as the Null tag alone, with no
                        // payload.
                        WriteValue(writer, container.TryGetObject(key));
                    }
                }
                writer.Flush();
                // Example: a general container with one Int32 property and no streams gives the
                // count 1, the key count 1, the key text, the tag byte 3 and four bytes of value.
                return output.ToArray();
            }
        }

        /// <summary>
        /// Reads the properties into the metadata; with a key set, only those keys.
        /// </summary>
        public static void ReadProperties(byte[] blob, ObjectMetadata metadata, ICollection<IPropertyKey> keySet)
        {
            // A null blob leaves the metadata untouched instead of failing.
            if (blob == null)
            {
                return;
            }
            using (var reader = new BinaryReader(new MemoryStream(blob), Encoding.UTF8))
            {
                int containerCount = reader.ReadInt32();
                for (int i = 0; i < containerCount; i++)
                {
                    // The first container fills GeneralMetadata, and each later one gets a
                    // container from AddStream, in the order they were written.
                    var container = i == 0 ? (PropertyContainer)metadata.GeneralMetadata : metadata.AddStream();
                    int count = reader.ReadInt32();
                    for (int j = 0; j < count; j++)
                    {
                        IPropertyKey key = PropertyKeyFactory.Parse(reader.ReadString());
                        // The value is read even when its key is filtered out, because the reader
                        // must move past its bytes to reach the next key.
                        object value = ReadValue(reader);
                        // With a null key set every property is kept; otherwise only keys the set
                        // contains are kept, by the set's own equality.
                        if (keySet == null || keySet.Contains(key))
                        {
                            container.SetObject(key, value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The blob is the pair count, then for each pair the key text and the source as a 32-bit
        /// number, in the dictionary's enumeration order.
        /// </summary>
        public static byte[] WriteSourceTypes(IDictionary<IPropertyKey, PropertySource> sourceTypes)
        {
            using (var output = new MemoryStream())
            using (var writer = new BinaryWriter(output, Encoding.UTF8))
            {
                writer.Write(sourceTypes.Count);
                foreach (var pair in sourceTypes)
                {
                    writer.Write(pair.Key.ToString());
                    writer.Write((int)pair.Value);
                }
                writer.Flush();
                return output.ToArray();
            }
        }

        public static void ReadSourceTypes(byte[] blob, ExtractionInfo extractionInfo)
        {
            if (blob == null)
            {
                return;
            }
            using (var reader = new BinaryReader(new MemoryStream(blob), Encoding.UTF8))
            {
                int count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    IPropertyKey key = PropertyKeyFactory.Parse(reader.ReadString());
                    // The stored number is cast straight back to PropertySource, so renumbering
                    // that enum changes what existing blobs mean.
                    extractionInfo.SetPropertySourceType(key, (PropertySource)reader.ReadInt32());
                }
            }
        }

        /// <summary>
        /// Tests the types in this order and writes the first match's tag byte and then its
        /// payload.
        /// </summary>
        private static void WriteValue(BinaryWriter writer, object value)
        {
            if (value == null)
            {
                writer.Write((byte)ValueType.Null);
            }
            else if (value is bool)
            {
                writer.Write((byte)ValueType.Boolean);
                writer.Write((bool)value);
            }
            else if (value is int)
            {
                writer.Write((byte)ValueType.Int32);
                writer.Write((int)value);
            }
            else if (value is long)
            {
                writer.Write((byte)ValueType.Int64);
                writer.Write((long)value);
            }
            else if (value is double)
            {
                writer.Write((byte)ValueType.Double);
                writer.Write((double)value);
            }
            else if (value is float)
            {
                writer.Write((byte)ValueType.Single);
                writer.Write((float)value);
            }
            else if (value is DateTime)
            {
                writer.Write((byte)ValueType.DateTime);
                // ToBinary keeps the DateTime's Kind together with its ticks, and FromBinary in
                // ReadValue restores both.
                writer.Write(((DateTime)value).ToBinary());
            }
            else if (value is byte[])
            {
                var bytes = (byte[])value;
                writer.Write((byte)ValueType.Bytes);
                // The length goes first so ReadValue knows how many raw bytes follow; an empty
                // array is stored as just the length 0.
                writer.Write(bytes.Length);
                writer.Write(bytes);
            }
            else if (value is Dimension)
            {
                var dimension = (Dimension)value;
                writer.Write((byte)ValueType.Dimension);
                // Width is written before Height, the same order ReadValue reads them back.
                writer.Write(dimension.Width);
                writer.Write(dimension.Height);
            }
            else
            {
                // Any other value is kept as its text.
                writer.Write((byte)ValueType.String);
                // This comes back as a string, not as its first type: a decimal 1.5 returns as the
                // text 1.5.
                writer.Write(Convert.ToString(value, CultureInfo.InvariantCulture));
            }
        }

        private static object ReadValue(BinaryReader reader)
        {
            // Reads the tag written by WriteValue; a byte outside the enum still casts and falls
            // to the default case.
            var type = (ValueType)reader.ReadByte();
            switch (type)
            {
                case ValueType.Null:
                    return null;
                case ValueType.String:
                    return reader.ReadString();
                case ValueType.Boolean:
                    return reader.ReadBoolean();
                case ValueType.Int32:
                    return reader.ReadInt32();
                case ValueType.Int64:
                    return reader.ReadInt64();
                case ValueType.Double:
                    return reader.ReadDouble();
                case ValueType.Single:
                    return reader.ReadSingle();
                case ValueType.DateTime:
                    return DateTime.FromBinary(reader.ReadInt64());
                case ValueType.Bytes:
                    return reader.ReadBytes(reader.ReadInt32());
                case ValueType.Dimension:
                    // C# evaluates object initializers left to right, so Width takes the first
                    // number read, matching WriteValue.
                    return new Dimension { Width = reader.ReadInt32(), Height = reader.ReadInt32() };
                default:
                    // Reached for a tag no case knows, such as a blob in another format. A blob
                    // that ends early fails in the reader before this point.
                    throw new InvalidDataException("Unknown value type " + type + " in the stored metadata.");
            }
        }
    }
}
