using System;
using System.Globalization;
using Ellemex.License;
using Xunit;

namespace Ellemex.License.Tests
{
    /// <summary>
    /// The SDK reports what its engine answers; with no licence installed it refuses everything.
    /// </summary>
    public class LicenseRefusalTests
    {
        [Fact]
        public void CheckAndInitLicense_ReportsUnlicensed()
        {
            using (IApplicationLicense license = Global.CheckAndInitLicense(EllemexApplicationId.EllemexApp_EllemexMediaHub))
            {
                Assert.NotNull(license);
                Assert.Null(license.GetUsedSerial());
                Assert.Equal(0, license.GetLimitation(LicenseLimitationId.LIMITATION_ID_DISCCOPY, GetLimitation_Flag.GLF_DONT_COUNT));
                Assert.False(license.GetLimitationState(LicenseLimitationId.FaceRecognition) > 0);
                Assert.False(license.IsLanguageAllowed(CultureInfo.GetCultureInfo("en-US")));
            }
        }

        [Fact]
        public void CheckAndInitLicense_WithPolicyFlags_ReportsUnlicensed()
        {
            long version = Global.GetEllemexLicenseVersion();
            using (IApplicationLicense license = Global.CheckAndInitLicense(EllemexApplicationId.EllemexApp_EllemexMediaHub, version, null, CheckAndInitLicense_Flag.CHECKANDINIT_FLAG_LICENSE_SKIP_ALLOWLIST_CHECK))
            {
                Assert.Null(license.GetUsedSerial());
                Assert.Equal(0, license.GetLimitation(LicenseLimitationId.LimitationStore, GetLimitation_Flag.Default));
            }
        }

        [Fact]
        public void ApplicationStart_IsDenied_AndNoOtherApplicationIsAllowed()
        {
            using (IEllemexApplication app = new CEllemexApplicationAdapter())
            {
                OnAppStart_Status status = app.OnAppStart(EllemexApplicationId.EllemexApp_EllemexMediaHub, EllemexApplicationFlags.NAPP_FLAG_CLOSE_MAIN_WND_DIRECT, LicenseInitFlags.LICENSE_INIT_FLAG_NONE, IntPtr.Zero, CultureInfo.GetCultureInfo("en-US"));
                Assert.Equal(OnAppStart_Status.ONSTART_NOSTART_DENIED, status);
                Assert.False(app.OnShowMainWindow(IntPtr.Zero));

                bool allowedByLicense = true;
                app.CheckAndDisplayApplication(EllemexApplicationId.EllemexApp_EllemexRecode2028, IntPtr.Zero, null, null, WebLinkId.NO_LINK, ref allowedByLicense);
                Assert.False(allowedByLicense);
                Assert.False(app.IsApplicationVisible(EllemexApplicationId.EllemexApp_EllemexRecode2028));
            }
        }

        [Theory]
        [InlineData("ABCDE-12345-FGHIJ-67890")]
        [InlineData("")]
        public void Serial_IsRefused_AndNotStored(string serial)
        {
            using (ILicenseSetup setup = Global.GetLicenseSetup(true))
            {
                ILicenseSetup.Error error = setup.StoreSerialNumber(serial, ILicenseSetup.StoreSerialNumberInputFlags.SerialParsingFlag_ApplyAllChange);
                Assert.Equal(ILicenseSetup.Error.VarificationSerialNumberInvalid, error);
                Assert.Null(setup.GetAbstractSerialNumber(0));
            }
            Assert.Null(Global.GetAbstractSerialNumber(serial));
        }
    }
}
