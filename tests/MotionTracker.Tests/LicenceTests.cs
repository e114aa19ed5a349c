using SelleVan.Common;
using Xunit;

namespace MotionTracker.Tests
{
    /// <summary>
    /// The licence answers the Motion Tracker's Pro features and upgrade dialogs rest on, with no
    /// licence set. (The answers that ask the licence and account modules log through NVTrace,
    /// whose paths are Windows-only, so they are not run here.)
    /// </summary>
    public class LicenceTests
    {
        [Fact]
        public void WithoutALicenceTheProgramIsTheFreeVersion()
        {
            Assert.Equal(ProductType.Free, LicenseHelper.Instance.ProductType);
            Assert.False(LicenseHelper.Instance.IsPro);
            Assert.True(LicenseHelper.Instance.IsFreeOrExpired);
            Assert.False(LicenseHelper.IsTrialSerialNumber);
        }
    }
}
