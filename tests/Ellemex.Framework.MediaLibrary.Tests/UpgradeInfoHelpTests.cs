/*
 * Checks GetUpgradeContent. There is no upgrade content when the new version equals or is below
 * the old one. A rising version brings both thumbnails and watch-folder information, and the
 * watch-folder part is left out for a MediaSource library.
 */
using System;
using System.Linq;
using Ellemex.MediaLibrary;
using Xunit;

namespace Ellemex.Framework.MediaLibrary.Tests
{
    public class UpgradeInfoHelpTests
    {
        [Fact]
        public void GetUpgradeContent_OnlyForARisingVersion_AndNoWatchFoldersForAMediaSource()
        {
            Assert.Empty(UpgradeInfoHelp.GetUpgradeContent(new Version(1, 0), new Version(1, 0), LibraryType.Default));
            // Going from 2.0 down to 1.0 also gives nothing.
            Assert.Empty(UpgradeInfoHelp.GetUpgradeContent(new Version(2, 0), new Version(1, 0), LibraryType.Default));

            var local = UpgradeInfoHelp.GetUpgradeContent(new Version(1, 0), new Version(1, 1), LibraryType.Default).ToList();
            Assert.Contains(UpgradeContent.Thumbnails, local);
            Assert.Contains(UpgradeContent.WatchFolderInformation, local);

            var device = UpgradeInfoHelp.GetUpgradeContent(new Version(1, 0), new Version(1, 1), LibraryType.MediaSource).ToList();
            Assert.Contains(UpgradeContent.Thumbnails, device);
            Assert.DoesNotContain(UpgradeContent.WatchFolderInformation, device);
        }
    }
}
