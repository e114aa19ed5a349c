/*
 * Checks that HelpPathHelper builds a help file name from the application name and the culture,
 * and returns the path only when that file exists in the folder.
 */
using System.Globalization;
using System.IO;
using Ellemex.Framework.Policy;
using Xunit;

namespace MediaHome.Wpf.Tests
{
    public class HelpPathHelperTests
    {
        [Fact]
        public void GetHelpFilePath_FindsLanguageFileOfCleanedName()
        {
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            try
            {
                File.WriteAllText(Path.Combine(folder, "MyApp_de-DE.chm"), "");
                // The space and the question mark are removed from the name, so the file looked
                // for is MyApp_de-DE.chm.
                var helper = new HelpPathHelper("My App?");

                Assert.Equal(Path.Combine(folder, "MyApp_de-DE.chm"), helper.GetHelpFilePath(folder, new CultureInfo("de-DE"), ".chm"));
                // No file exists for fr-FR, so the result is null rather than a path that would
                // not open.
                Assert.Null(helper.GetHelpFilePath(folder, new CultureInfo("fr-FR"), ".chm"));
                Assert.Null(helper.GetHelpFilePath("", new CultureInfo("de-DE"), ".chm"));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
