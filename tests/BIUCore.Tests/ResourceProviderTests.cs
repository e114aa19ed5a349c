/*
 * Checks that LoadString returns the key itself for a key that has no text, and that
 * ReplacePlaceHolder fills every occurrence of a placeholder and not only the first.
 */
using Utilities.Common;
using Xunit;

namespace BIUCore.Tests
{
    public class ResourceProviderTests
    {
        [Fact]
        public void KeyWithNoTextShowsTheKeyAndPlaceholdersAreFilled()
        {
            string text = ResourceProvider.LoadString("IDS_HOME_STATUS_LAST_BACKUP_COMPLETED_EX");

            Assert.Equal("IDS_HOME_STATUS_LAST_BACKUP_COMPLETED_EX", text);
            Assert.Equal("at 10:00 and 10:00", ResourceProvider.ReplacePlaceHolder("at [DATETIME] and [DATETIME]", "[DATETIME]", "10:00"));
        }
    }
}
