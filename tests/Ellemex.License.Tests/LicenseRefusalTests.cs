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
        [Theory]
        [InlineData(MultipleLimitationCombination_Flag.MLC_ALL)]
        [InlineData(MultipleLimitationCombination_Flag.MLC_ANY)]
        public void MultipleLimitations_AreRefused(MultipleLimitationCombination_Flag combination)
        {
            using (IApplicationLicense license = Global.CheckAndInitLicense(EllemexApplicationId.EllemexApp_EllemexBackItUp))
            {
                LicenseLimitationId[] ids = { LicenseLimitationId.LicenseLimitationID_Backitup_Online_Storage, LicenseLimitationId.LicenseLimitationID_Add_Scheduled_Jobs };
                Assert.Equal(0, license.GetLimitation_MultipleLimitations(ids, combination, GetLimitation_Flag.GETLIMITATION_FLAG_AUTO_ACTIVATION));
                Assert.Equal(0, license.GetLimitation_MultipleLimitations(new LicenseLimitationId[0], combination));
            }
        }

        [Fact]
        public void ApplicationState_TrialAndSubscription_AreRefused()
        {
            using (IApplicationLicense license = Global.CheckAndInitLicense(EllemexApplicationId.EllemexApp_EllemexMediaHub))
            {
                var state = EnumLicenseLimitationState.LICENSE_LIMITATION_STATE_OK;
                int maxValue = -1;
                long currentValue = -1;
                Assert.False(license.GetApplicationState(EllemexApplicationId.EllemexApp_EllemexMediaHub, EllemexApplicationVariant.ELLEMEX_APPLICATION_VARIANT_STANDARD, ref state, ref maxValue, ref currentValue));
                Assert.False(state > 0);
                Assert.False(license.IsApplicationStartable(EllemexApplicationId.AISRRunTimeFilter));
                Assert.False(license.IsLimitationVisible(LicenseLimitationId.LT_AppCore_UseWeblinks));
                int remainingDays = 30;
                Assert.Equal(EnumEllemex365State.ELLEMEX365_NOT_INSTALLED, license.GetEllemex365State(IntPtr.Zero, ref remainingDays));
                Assert.Equal(0, remainingDays);
                Assert.False(license.IsSignin());
                Assert.Equal(0, license.GetSerialCount());
                Assert.Null(license.GetAbstractSerialNumber(0));
            }
        }

        [Fact]
        public void UsedLimitations_ListCountedReads_UntilReset()
        {
            using (IApplicationLicense license = Global.CheckAndInitLicense(EllemexApplicationId.EllemexApp_EllemexMediaHub))
            {
                license.GetLimitation(LicenseLimitationId.LicenseLim_NV_UltraHD, GetLimitation_Flag.Consume);
                license.GetLimitation(LicenseLimitationId.LicenseLim_NV_UltraHD, GetLimitation_Flag.Default);
                license.GetLimitation(LicenseLimitationId.LicenseLim_4K_Playback, GetLimitation_Flag.GLF_DONT_COUNT);

                var limitations = new LicenseLimitationId[1];
                Assert.Equal(1, license.GetUsedLimitations(ref limitations, true));
                Assert.Equal(LicenseLimitationId.LicenseLim_NV_UltraHD, limitations[0]);
                Assert.Equal(0, license.GetUsedLimitations(ref limitations, false));
            }
        }
    }
}
