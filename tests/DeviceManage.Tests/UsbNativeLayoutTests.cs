using System;
using System.Runtime.InteropServices;
using Xunit;

namespace DeviceManage.Tests
{
    /// <summary>
    /// The USB enumeration hands SpDevinfoData to the setup API with its marshaled size as cbSize.
    /// </summary>
    public class UsbNativeLayoutTests
    {
        [Fact]
        public void DevinfoDataHasTheNativeSize()
        {
            // SP_DEVINFO_DATA: DWORD cbSize, GUID ClassGuid, DWORD DevInst, ULONG_PTR Reserved.
            var type = typeof(DeviceInfo).Assembly.GetType("UsbInfo.Structures.SpDevinfoData", true);

            Assert.Equal(IntPtr.Size == 8 ? 32 : 28, Marshal.SizeOf(type));
        }
    }
}
