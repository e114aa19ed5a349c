/*
 * Checks how CultureInfoHelper picks a UI culture from its installed languages, filtered by a
 * predicate, and that it refuses an empty list.
 */
using System.Globalization;
using Ellemex.Framework.Policy;
using Ellemex.Framework.Toolkit;
using Xunit;

namespace MediaHome.Wpf.Tests
{
    public class CultureInfoHelperTests
    {
        [Fact]
        public void FindAvailableCulture_FallsBackToInstalledAllowedCulture()
        {
            // The predicate excludes fr-FR. The expectations show that an exact match wins and
            // that a de-AT request falls back to de-DE. An excluded or null culture falls back to
            // the first listed language, en-US.
            var helper = new CultureInfoHelper(new[] { "en-US", "de-DE" }, ci => ci.Name != "fr-FR");

            Assert.Equal("de-DE", helper.FindAvailableCulture(new CultureInfo("de-DE")).Name);
            Assert.Equal("de-DE", helper.FindAvailableCulture(new CultureInfo("de-AT")).Name);
            Assert.Equal("en-US", helper.FindAvailableCulture(new CultureInfo("fr-FR")).Name);
            Assert.Equal("en-US", helper.FindAvailableCulture((CultureInfo)null).Name);
        }

        [Fact]
        public void Constructor_RequiresAnInstalledLanguage()
        {
            // With no installed language there is nothing to fall back to, so construction throws.
            Assert.Throws<FrameworkException>(() => new CultureInfoHelper(new string[0], ci => true));
        }
    }
}
