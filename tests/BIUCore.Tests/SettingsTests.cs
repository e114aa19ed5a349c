/*
 * Checks that values written with SetSetting are read back by a new AppSettings on the same file,
 * while values written with SetCachedSetting stay only in the instance that wrote them. A missing
 * key returns the default the caller gives. The file sits in its own folder with a GUID name,
 * which Dispose deletes.
 */
using System;
using System.IO;
using Utilities;
using Xunit;

namespace BIUCore.Tests
{
    public class SettingsTests : IDisposable
    {
        private readonly string file = Path.Combine(Path.GetTempPath(), "BIUCoreSettings_" + Guid.NewGuid().ToString("N"), "Settings.xml");

        public void Dispose()
        {
            if (Directory.Exists(Path.GetDirectoryName(file)))
                Directory.Delete(Path.GetDirectoryName(file), true);
        }

        [Fact]
        public void StoredSettingsAreReadBackButCachedOnesLastTheSessionOnly()
        {
            var settings = new AppSettings(file);
            settings.SetSetting("ODD_IsFullErase", true);
            settings.SetSetting("IsToolTipsEnabled", false);
            settings.SetCachedSetting("SelectedJobID", "job-1");

            var reread = new AppSettings(file);

            Assert.True(reread.GetBoolean("ODD_IsFullErase", false));
            // IsToolTipsEnabled reflects the value stored under "IsToolTipsEnabled" by SetSetting
            // on the other instance.
            Assert.False(reread.IsToolTipsEnabled);
            Assert.True(reread.GetBoolean("missing", true));
            Assert.Equal("job-1", settings.GetCachedSetting("SelectedJobID", string.Empty));
            Assert.Equal(string.Empty, reread.GetCachedSetting("SelectedJobID", string.Empty));
        }
    }
}
