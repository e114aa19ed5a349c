using System;
using BIUCore.Migration;
using Microsoft.Win32;
using Utilities.Common;
using Xunit;

namespace BIUCore.Tests
{
    public class MigrationTests : IDisposable
    {
        private readonly object savedFlag;

        public MigrationTests()
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(StringConstant.REGISTRY_KEY_ELLEMEX_BACKITUP))
                savedFlag = key.GetValue("JobMigiration");
        }

        public void Dispose()
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(StringConstant.REGISTRY_KEY_ELLEMEX_BACKITUP))
            {
                if (savedFlag == null)
                    key.DeleteValue("JobMigiration", false);
                else
                    key.SetValue("JobMigiration", savedFlag);
            }
        }

        private static void MarkPending()
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(StringConstant.REGISTRY_KEY_ELLEMEX_BACKITUP))
                key.SetValue("JobMigiration", 1, RegistryValueKind.DWord);
        }

        [Fact]
        public void PendingMigrationIsNotRunWithoutTheOldEngineAndStaysPending()
        {
            MarkPending();
            Assert.True(MigrationManager.IsNeedMigration());

            // The migration view runs Migrate only when Init says there is a migration to do.
            Assert.False(new MigrationManager().Init(true, true, true, true));
            Assert.True(MigrationManager.IsNeedMigration());
        }
    }
}
