using System;
using System.IO;
using Xunit;

namespace CalmeVan.Tests
{
    /// <summary>
    /// The IStream over a managed stream that CalmeVan hands the WIC decoder.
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
    }
}
