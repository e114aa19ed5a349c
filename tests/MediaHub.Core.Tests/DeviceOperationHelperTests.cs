/*
 * Checks that DeviceOperationHelper.Copy with no device works on the local file system. A plain
 * copy leaves the source in place, and the DELETE_SOURCE_FILE flag turns the copy into a move.
 */
using System;
using System.IO;
using Elnolin.DeviceOperations;
using NMDataServicesLib;
using Xunit;

namespace MediaHub.Core.Tests
{
    public class DeviceOperationHelperTests
    {
        [Fact]
        public void CopyWithoutADeviceCopiesLocallyAndMovesWhenAskedToDeleteTheSource()
        {
            // GenerateTempFolder gives a fresh folder to work in, and DeleteFolder in finally
            // removes it together with every file written into it.
            var folder = DeviceOperationHelper.GenerateTempFolder();
            try
            {
                var source = Path.Combine(folder, "photo.jpg");
                File.WriteAllText(source, "image");
                var copy = Path.Combine(folder, "copy.jpg");
                var moved = Path.Combine(folder, "moved.jpg");

                // The result reports Successful, and ResultFile points at the target path.
                var copied = DeviceOperationHelper.Copy(null, new Uri(source), new Uri(copy), null);
                Assert.Equal(ItemResult.Successful, copied.Result);
                Assert.Equal(copy, copied.ResultFile.LocalPath);
                Assert.True(File.Exists(source));
                Assert.Equal("image", File.ReadAllText(copy));

                // With DELETE_SOURCE_FILE the source no longer exists afterwards, while the target
                // holds its content.
                var move = DeviceOperationHelper.Copy(null, new Uri(source), new Uri(moved), null, NMAbstractFileFlags.DELETE_SOURCE_FILE, null);
                Assert.Equal(ItemResult.Successful, move.Result);
                Assert.False(File.Exists(source));
                Assert.Equal("image", File.ReadAllText(moved));
            }
            finally
            {
                DeviceOperationHelper.DeleteFolder(folder);
            }
        }
    }
}
