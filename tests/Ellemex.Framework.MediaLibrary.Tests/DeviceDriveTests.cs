using Xunit;

namespace Ellemex.Framework.MediaLibrary.Tests
{
    /// <summary>
    /// The drive entries that the device indexing (023) forces for a device's volumes.
    /// </summary>
    public class DeviceDriveTests
    {
        [Fact]
        public void ForceDrive_ForADevice_IsConnectedWhenTheCallerSaysSo_ElseAsTheFileSystemTells()
        {
            using (var temp = new TestLibrary())
            using (var library = temp.Open())
            {
                // A phone's volume is no local path: the caller marks it connected, once.
                var phone = library.ForceDrive("wpd://phone/Internal/", true);
                Assert.True(phone.IsConnected);
                Assert.Same(phone, library.ForceDrive("wpd://phone/Internal/", true));
                Assert.Same(phone, library.FindConnectedDrive("wpd://phone/Internal/"));

                // A USB stick's drive is a local drive name, absent here.
                var stick = library.ForceDrive("Q:", false);
                Assert.False(stick.IsConnected);
                Assert.Null(library.FindConnectedDrive("Q:"));
            }
        }
    }
}
