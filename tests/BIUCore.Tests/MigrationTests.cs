using System;
using System.Collections.Generic;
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
        public void PendingMigrationRunsItsStepsInOrderOnceUnlessCancelled()
        {
            MarkPending();
            var cancelled = new MigrationManager();
            var heard = new List<string>();
            cancelled.MigrationEventHandler += (s, e) => heard.Add(e.content + (e.IsStart ? " start" : " end"));
            cancelled.Cancel();
            cancelled.Migrate();
            Assert.Empty(heard);
            Assert.True(MigrationManager.IsNeedMigration());

            var manager = new MigrationManager();
            manager.MigrationEventHandler += (s, e) => heard.Add(e.content + (e.IsStart ? " start" : " end"));
            Assert.True(manager.Init(true, true, true, true));
            manager.Migrate();

            Assert.Equal(new[] { "ScheduleBackup start", "ScheduleBackup end", "ConfigFile start", "ConfigFile end", "Jobs start", "Jobs end", "Restorepoints start", "Restorepoints end" }, heard);
            Assert.False(MigrationManager.IsNeedMigration());
            Assert.False(new MigrationManager().Init(true, true, true, true));
        }
    }
}
