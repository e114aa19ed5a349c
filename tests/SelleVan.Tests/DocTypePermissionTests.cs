using Ellemex.License;
using SelleVan.Common;
using Xunit;

namespace SelleVan.Tests
{
    /// <summary>
    /// The start page and the disc dialogs ask DocTypePermission which disc and movie kinds to offer; it asks the
    /// express functions that App.OnStartup sets, which follow the licence.
    /// </summary>
    public class DocTypePermissionTests
    {
        [Fact]
        public void TheRefusingLicencePermitsNoDocType()
        {
            AMCMethods.ExpressFunc = new ExpressUI.ExpressFunctions();
            using (IApplicationLicense license = Global.CheckAndInitLicense(EllemexApplicationId.Wish_Vision))
            {
                LicenseHelper.SetLicense(license);
                LicenseHelper.Init();
                try
                {
                    Assert.False(DocTypePermission.IsDVDVideoEnabled());
                    Assert.False(DocTypePermission.IsMiniDVDEnabled());
                    Assert.False(DocTypePermission.IsDVDVREnabled());
                    Assert.False(DocTypePermission.IsBluRayEnabled());
                    Assert.False(DocTypePermission.IsAVCHDEnabled());
                    Assert.False(DocTypePermission.IsImportAVCHDEnabled());
                    Assert.False(DocTypePermission.IsMovieEnabled());
                }
                finally
                {
                    LicenseHelper.SetLicense(null);
                }
            }
        }
    }
}
