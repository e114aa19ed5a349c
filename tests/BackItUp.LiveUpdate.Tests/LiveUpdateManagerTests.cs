/*
 * Tests the LiveUpdateManager singleton. One test starts an update check and records every
 * progress report until an unsuccessful step arrives. The other stores and reads the update option
 * under the current user's registry key. Both act on the shared Instance, so the state callback
 * and the stored option outlive each test, and the second test puts back whatever option value it
 * found.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using BackItUp.LiveUpdate;
using Microsoft.Win32;
using Utilities.Common;
using Xunit;

namespace BackItUp.LiveUpdate.Tests
{
    public class LiveUpdateManagerTests
    {
        /// <summary>
        /// No update engine (NLiveUpdateService.dll) is installed here, so the check stops at the
        /// network step and reports it as failed; nothing is left to skip.
        /// </summary>
        [Fact]
        public void CheckWithoutTheUpdateEngineReportsTheFailedStepAndEnds()
        {
            List<LiveUpdateProcess> reports = new List<LiveUpdateProcess>();
            ManualResetEvent failed = new ManualResetEvent(false);
            // The state callback may run off the test thread, so the list is locked both here and
            // when it is read. The event lets the test block until the first unsuccessful report
            // arrives.
            LiveUpdateManager.Instance.LiveUpdateState = process =>
            {
                lock (reports)
                {
                    // Only State and IsSuccess are copied into a fresh object, so the recorded
                    // list keeps the values as they were at report time.
                    reports.Add(new LiveUpdateProcess() { State = process.State, IsSuccess = process.IsSuccess });
                }
                if (!process.IsSuccess)
                {
                    failed.Set();
                }
            };

            Assert.True(LiveUpdateManager.Instance.StartCheck(false));
            Assert.True(failed.WaitOne(TimeSpan.FromSeconds(30)));
            // The short pause lets any report that follows the failure arrive, so the count of two
            // also shows that nothing came after it.
            Thread.Sleep(200);

            lock (reports)
            {
                Assert.Equal(2, reports.Count);
                Assert.Equal(enumLiveUpdateProcessState.StatePending, reports[0].State);
                Assert.True(reports[0].IsSuccess);
                Assert.Equal(enumLiveUpdateProcessState.StateCheckNetwork, reports[1].State);
                Assert.False(reports[1].IsSuccess);
            }
            // After the failed check no product was found, so there is no version to skip.
            Assert.Null(LiveUpdateManager.Instance.LiveUpdateProduct);
            Assert.False(LiveUpdateManager.Instance.SkipThisVersion());
        }

        [Fact]
        public void UserOptionFallsBackToManuallyAndAStoredOptionWins()
        {
            RegistryKey key = Registry.CurrentUser.CreateSubKey(StringConstant.REGISTRY_KEY_ELLEMEX_BACKITUP);
            // The user's own value is kept so the finally block can put it back.
            object saved = key.GetValue("LiveUpdateOption");
            try
            {
                key.DeleteValue("LiveUpdateOption", false);
                // The Manually fallback is asserted only when the machine-wide key is absent. If
                // that key exists, the test makes no claim about the default.
                if (Registry.LocalMachine.OpenSubKey(StringConstant.REGISTRY_KEY_ELLEMEX_BACKITUP) == null)
                {
                    Assert.Equal(LiveUpdateOption.Manually, LiveUpdateManager.Instance.GetUserOption());
                }

                LiveUpdateManager.Instance.SetUserOption(LiveUpdateOption.DefineWhenToDownload);
                Assert.Equal(LiveUpdateOption.DefineWhenToDownload, LiveUpdateManager.Instance.GetUserOption());
            }
            finally
            {
                key.Close();
                // Reopened: Mono's registry drops a key left without values, which ends the first handle.
                using (RegistryKey again = Registry.CurrentUser.CreateSubKey(StringConstant.REGISTRY_KEY_ELLEMEX_BACKITUP))
                {
                    if (saved != null)
                    {
                        again.SetValue("LiveUpdateOption", saved, RegistryValueKind.DWord);
                    }
                    else
                    {
                        // Passing false means no exception is thrown when the value is already
                        // gone.
                        again.DeleteValue("LiveUpdateOption", false);
                    }
                }
            }
        }
    }
}
