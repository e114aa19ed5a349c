using System;
using System.IO;
using System.Linq;
using Ellemex.Recode.Controls;
using Ellemex.Recode.Helper;
using Ellemex.Recode.JobManager;
using Ellemex.Recode.ViewModels;
using Xunit;

namespace RecodeCore.Tests
{
    [Collection("RecodeCore's App")]
    public class ProfilePickerTests
    {
        // A 4K profile of a device, picked in the profile picker's menu through its select command, under the refusing
        // licence: Profile_MPEG_HEVC_4K is refused, so the pick is neither kept among the recent profiles nor handed on
        // to the list, whose profile stays. (A job list can't be made under Mono: MainVMBase's constructor calls
        // Dispatcher.BeginInvoke(Delegate, params object[]), which Mono's WindowsBase throws NotImplementedException for.
        // The list's profile is here what the picker's control sets it to, through the handler the menu is built with.)
        [Fact]
        public void A4KProfilePickedUnderTheRefusingLicenceLeavesTheListsProfile()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var app = TrimJobTests.StartedApp(folder);
            try
            {
                var device = new DevicePresenter(DeviceHelper.SelectableDevices(new RecodeJobManager()).First());
                var listsProfile = device.Profiles.First();
                var fourK = new RecodeBaseProfile(true);
                fourK.CopyFrom(listsProfile.ProfileInfo, true, true);
                fourK.GUID = JobListVMBase.mArr4KProfileGuids[0];
                fourK.ProfileName = "4K";
                device.Profiles.Add(new ProfilePresenter(fourK, RecodeJobManager.GetMasterProfile(fourK)));
                var menu = new DevicePresenterWrapper(device, picked => listsProfile = picked);

                menu.Profiles.OfType<ProfilePresenterWrapper_Profile>().Single(p => p.Profile.ProfileInfo == fourK).SelectCommand.Execute(null);

                Assert.Same(device.Profiles.First(), listsProfile);
                Assert.DoesNotContain("4K", Locator.Options.DevicesAndProfilesOptions.RecentProfiles.GetProfiles(device.Name));
            }
            finally
            {
                app.ApplicationPolicy.Uninitialize();
                Directory.Delete(folder, true);
            }
        }
    }
}
