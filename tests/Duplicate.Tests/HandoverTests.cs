using System;
using System.IO;
using Ellemex.Duplicate.Helper;
using Xunit;

namespace Duplicate.Tests
{
    /// <summary>
    /// The folders another app hands over through the pipe (MainWindow's pipe thread reads them
    /// with StreamString).
    /// </summary>
    public class HandoverTests
    {
        /// <summary>A pipe that gives at most three bytes a read, as a message split in chunks.</summary>
        private class ChunkedStream : MemoryStream
        {
            public ChunkedStream(byte[] data) : base(data) { }

            public override int Read(byte[] buffer, int offset, int count)
            {
                return base.Read(buffer, offset, Math.Min(count, 3));
            }
        }

        [Fact]
        public void A_message_arriving_in_chunks_is_read_whole()
        {
            var written = new MemoryStream();
            new StreamString(written).WriteString(@"D:\Photos\|-image");
            new StreamString(written).WriteString(@"E:\Music\");

            var pipe = new StreamString(new ChunkedStream(written.ToArray()));

            Assert.Equal(@"D:\Photos\|-image", pipe.ReadString());
            Assert.Equal(@"E:\Music\", pipe.ReadString());
        }
    }
}
