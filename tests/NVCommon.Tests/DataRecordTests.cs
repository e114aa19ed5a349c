/*
 * Creates the non-public SelleVan.Common.DataRecord by reflection and writes a small ISerializable
 * Size through its object overload. It then reads the values back from the same record through
 * IDeserializer and checks that both fields come through.
 */
using System;
using SelleVan.Common;
using Xunit;

namespace NVCommon.Tests
{
    public class DataRecordTests
    {
        private sealed class Size : ISerializable
        {
            public int Width;
            public int Height;

            public void Write(ISerializer serializer)
            {
                serializer.Write(Width);
                serializer.Write(Height);
            }

            public void Read(IDeserializer deserializer)
            {
                // Each value is expected back as a string in the order written and parsed to int;
                // anything else makes the cast or the parse throw.
                Width = int.Parse((string)deserializer.Read());
                Height = int.Parse((string)deserializer.Read());
            }
        }

        [Fact]
        public void ASerializableObjectWrittenAsObjectIsReadBack()
        {
            // The record the sqlite serializer hands to an object's Write.
            object record = Activator.CreateInstance(typeof(ISerializer).Assembly.GetType("SelleVan.Common.DataRecord"));
            ((ISerializer)record).Write((object)new Size { Width = 640, Height = 480 });

            // A fresh instance, so the checked values can only have come from the record.
            Size read = new Size();
            read.Read((IDeserializer)record);

            Assert.Equal(640, read.Width);
            Assert.Equal(480, read.Height);
        }
    }
}
