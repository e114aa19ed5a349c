using System;
using Elnolin.Sdk.Properties;
using Xunit;

namespace MediaHub.Sdk.Tests
{
    /// <summary>
    /// The SDK's user settings keep what is saved (the cloud sign-in token).
    /// </summary>
    public class SettingsTests
    {
        [Fact]
        public void SavedToken_IsReadBackAfterReload()
        {
            var settings = Settings.Default;
            var token = "token-" + Guid.NewGuid().ToString("N");

            settings.BIUPermanentToken = token;
            settings.Save();
            settings.BIUPermanentToken = "changed after saving";
            settings.Reload();

            Assert.Equal(token, settings.BIUPermanentToken);
        }
    }
}
