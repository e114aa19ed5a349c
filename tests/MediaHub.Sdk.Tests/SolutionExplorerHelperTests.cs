/*
 * Checks how SolutionExplorerHelper reads the SOLUTION_EXPLORER_REGISTRATIONS environment
 * variable. Entries have the form id=programPath|generation and are separated by semicolons. The
 * helper combines them with the static CurrentAppId it is given.
 */
using System;
using System.IO;
using Ellemex.License;
using Elnolin.Sdk.Helper;
using Xunit;

namespace MediaHub.Sdk.Tests
{
    public class SolutionExplorerHelperTests
    {
        // The catalogue's registrations (here the environment's) decide the running hub's generation, which names its
        // settings folder, and which sibling programs count as installed: a registered program file that is gone counts as
        // not installed.
        [Fact]
        public void TheRegistrationsGiveTheGenerationAndTheInstalledPrograms()
        {
            // GetTempFileName creates an empty file, so this path exists and registrations
            // pointing at it count as installed.
            var program = Path.GetTempFileName();
            // CurrentAppId is static, so its value is saved here and restored in finally for other
            // tests.
            var savedId = SolutionExplorerHelper.CurrentAppId;
            try
            {
                SolutionExplorerHelper.CurrentAppId = EllemexApplicationId.kEllemexApp_MediaHome;
                // The running app and the duplicate manager both point at the existing file. The
                // video program points at the same path with ".gone" appended, which does not
                // exist.
                Environment.SetEnvironmentVariable("SOLUTION_EXPLORER_REGISTRATIONS", string.Format(
                    "{0}={1}|2021;{2}={1}|2021;{3}={4}|2021",
                    (int)EllemexApplicationId.kEllemexApp_MediaHome,
                    program,
                    (int)EllemexApplicationId.EllemexApp_EllemexDuplicateManager2021,
                    (int)EllemexApplicationId.EllemexApp_EllemexVideo2021,
                    program + ".gone"));

                Assert.Equal(2021, SolutionExplorerHelper.GetCurrentGeneration);
                Assert.True(SolutionExplorerHelper.IsEllemexDuplicateManagerInstalled());
                Assert.False(SolutionExplorerHelper.IsEllemexVideoInstalled());
                // This program has no entry at all, so it is not installed either.
                Assert.False(SolutionExplorerHelper.IsCalmeVanInstalled());

                Environment.SetEnvironmentVariable("SOLUTION_EXPLORER_REGISTRATIONS", null);
                // With the variable cleared there are no registrations, and the generation falls
                // back to 0.
                Assert.Equal(0, SolutionExplorerHelper.GetCurrentGeneration);
            }
            finally
            {
                // Cleared again here so that a failed assertion does not leave the variable set
                // for the rest of the process.
                Environment.SetEnvironmentVariable("SOLUTION_EXPLORER_REGISTRATIONS", null);
                SolutionExplorerHelper.CurrentAppId = savedId;
                File.Delete(program);
            }
        }
    }
}
