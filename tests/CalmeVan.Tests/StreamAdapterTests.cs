using System;
using System.IO;
using Xunit;

namespace CalmeVan.Tests
{
    /// <summary>
    /// The IStream over a managed stream that CalmeVan hands the WIC decoder, and the stream over
    /// an IStream.
    /// </summary>
    public class StreamAdapterTests
    {
        [Fact]
        public void CopyToALongerTargetKeepsTheTargetsDataPastTheCopy()
        {
            var target = new MemoryStream(new byte[] { 9, 9, 9, 9, 9 });
            var source = new StreamAdapter(new MemoryStream(new byte[] { 1, 2 }));

            source.CopyTo(new StreamAdapter(target), long.MaxValue, IntPtr.Zero, IntPtr.Zero);

            Assert.Equal(new byte[] { 1, 2, 9, 9, 9 }, target.ToArray());
        }

        [Fact]
        public void ReadAtAnOffsetFillsTheBufferFromThere()
        {
            var stream = new ComStreamAdapter(new StreamAdapter(new MemoryStream(new byte[] { 1, 2, 3 })));
            var buffer = new byte[5];

            int read = stream.Read(buffer, 2, 3);

            Assert.Equal(3, read);
            Assert.Equal(new byte[] { 0, 0, 1, 2, 3 }, buffer);
        }
    }
}
