/*
 * Builds folders laid out like video, audio and data discs and checks the application type
 * DiscInfo reports for each.
 */
using System.IO;
using Elnolin.DeviceOperations;
using Elnolin.Helper;
using Xunit;

namespace MediaHub.Core.Tests
{
    public class DiscFolderTests
    {
        /// <summary>
        /// The rule behind MainViewModeExtensions.IsDiscFolder (a folder dropped on the hub plays as a disc): the folder's
        /// layout gives the disc's application type, and only video and audio discs count.
        /// </summary>
        [Fact]
        public void DroppedFolderCountsAsADiscByItsLayout()
        {
            var root = DeviceOperationHelper.GenerateTempFolder();
            try
            {
                // A VIDEO_TS subfolder gives a DVD layout, and an HVDVD_TS subfolder an HD DVD
                // layout; both count as video discs.
                var dvd = Directory.CreateDirectory(Path.Combine(root, "dvd")).FullName;
                Directory.CreateDirectory(Path.Combine(dvd, "VIDEO_TS"));
                var hdDvd = Directory.CreateDirectory(Path.Combine(root, "hddvd")).FullName;
                Directory.CreateDirectory(Path.Combine(hdDvd, "HVDVD_TS"));
                // A .cda track file alone makes the folder an audio disc, and an audio disc is not
                // also a video disc.
                var audio = Directory.CreateDirectory(Path.Combine(root, "audio")).FullName;
                File.WriteAllText(Path.Combine(audio, "Track01.cda"), string.Empty);
                // A folder holding only a picture is neither kind, so it would not play as a disc.
                var data = Directory.CreateDirectory(Path.Combine(root, "data")).FullName;
                File.WriteAllText(Path.Combine(data, "photo.jpg"), string.Empty);

                Assert.True(new DiscInfo(dvd).ApplicationType.IsVideodisc());
                Assert.True(new DiscInfo(hdDvd).ApplicationType.IsVideodisc());
                Assert.True(new DiscInfo(audio).ApplicationType.IsAudioDisc());
                Assert.False(new DiscInfo(audio).ApplicationType.IsVideodisc());

                var dataDisc = new DiscInfo(data).ApplicationType;
                Assert.False(dataDisc.IsVideodisc() || dataDisc.IsAudioDisc());
            }
            finally
            {
                // The whole tree under the temporary root is removed even when an assertion fails.
                DeviceOperationHelper.DeleteFolder(root);
            }
        }
    }
}
