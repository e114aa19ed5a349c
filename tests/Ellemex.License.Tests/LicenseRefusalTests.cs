/*
 * Runs the licence SDK on a machine with no licence and checks the refusal value of each entry
 * point: a null serial, a zero limit, a denied start, a rejected serial. Every licence,
 * application or setup object is disposable and is used only inside its using block. The last test
 * shows that limitation reads are recorded per licence object, depending on the flag passed, until
 * GetUsedLimitations is told to clear that record.
 */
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
                // A licence object is returned even without a licence, so callers must read its
                // answers rather than test it for null.
                Assert.NotNull(license);
                Assert.Null(license.GetUsedSerial());
                // GLF_DONT_COUNT reads the limit without recording the read; with no licence the
                // limit is 0.
                Assert.Equal(0, license.GetLimitation(LicenseLimitationId.LIMITATION_ID_DISCCOPY, GetLimitation_Flag.GLF_DONT_COUNT));
                // Only a state above zero would mean the feature is enabled.
                Assert.False(license.GetLimitationState(LicenseLimitationId.FaceRecognition) > 0);
                Assert.False(license.IsLanguageAllowed(CultureInfo.GetCultureInfo("en-US")));
            }
        }

        [Fact]
        public void ApplicationStart_IsDenied_AndNoOtherApplicationIsAllowed()
        {
            using (IEllemexApplication app = new CEllemexApplicationAdapter())
            {
                // The denial comes back as a status value, not as an exception.
                OnAppStart_Status status = app.OnAppStart(EllemexApplicationId.EllemexApp_EllemexMediaHub, EllemexApplicationFlags.NAPP_FLAG_CLOSE_MAIN_WND_DIRECT, LicenseInitFlags.LICENSE_INIT_FLAG_NONE, IntPtr.Zero, CultureInfo.GetCultureInfo("en-US"));
                Assert.Equal(OnAppStart_Status.ONSTART_NOSTART_DENIED, status);
                // After a denied start, the main window is not allowed to show.
                Assert.False(app.OnShowMainWindow(IntPtr.Zero));

                // It starts as true, so the assert below proves the call cleared it through the
                // ref parameter.
                bool allowedByLicense = true;
                app.CheckAndDisplayApplication(EllemexApplicationId.EllemexApp_EllemexRecode2028, IntPtr.Zero, null, null, WebLinkId.NO_LINK, ref allowedByLicense);
                Assert.False(allowedByLicense);
                Assert.False(app.IsApplicationVisible(EllemexApplicationId.EllemexApp_EllemexRecode2028));
            }
        }

        [Fact]
        public void Serial_IsRefused_AndNotStored()
        {
            string serial = "ABCDE-12345-FGHIJ-67890";
            using (ILicenseSetup setup = Global.GetLicenseSetup(true))
            {
                // ApplyAllChange is asked for, but the serial fails verification, so nothing is
                // applied.
                ILicenseSetup.Error error = setup.StoreSerialNumber(serial, ILicenseSetup.StoreSerialNumberInputFlags.SerialParsingFlag_ApplyAllChange);
                Assert.Equal(ILicenseSetup.Error.VarificationSerialNumberInvalid, error);
                // Slot 0 of the stored serials is still empty, so the refused serial was not kept.
                Assert.Null(setup.GetAbstractSerialNumber(0));
            }
            // The static lookup by serial string finds nothing either.
            Assert.Null(Global.GetAbstractSerialNumber(serial));
        }
        [Fact]
        public void UsedLimitations_ListCountedReads_UntilReset()
        {
            using (IApplicationLicense license = Global.CheckAndInitLicense(EllemexApplicationId.EllemexApp_EllemexMediaHub))
            {
                // Consume and Default both record a read of LicenseLim_NV_UltraHD, yet the two
                // reads are listed as one entry.
                license.GetLimitation(LicenseLimitationId.LicenseLim_NV_UltraHD, GetLimitation_Flag.Consume);
                license.GetLimitation(LicenseLimitationId.LicenseLim_NV_UltraHD, GetLimitation_Flag.Default);
                // GLF_DONT_COUNT keeps LicenseLim_4K_Playback out of the record.
                license.GetLimitation(LicenseLimitationId.LicenseLim_4K_Playback, GetLimitation_Flag.GLF_DONT_COUNT);

                // A one-slot array, passed by ref, that GetUsedLimitations fills while returning
                // the count of used limitations.
                var limitations = new LicenseLimitationId[1];
                // Passing true clears the record after reading, so the next call, with false,
                // finds 0.
                Assert.Equal(1, license.GetUsedLimitations(ref limitations, true));
                Assert.Equal(LicenseLimitationId.LicenseLim_NV_UltraHD, limitations[0]);
                Assert.Equal(0, license.GetUsedLimitations(ref limitations, false));
            }
        }
    }
}
