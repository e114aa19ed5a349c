// Stand-in for the Thunderbolt firmware SDK's device base: it holds the WMI object a device was
// read from (DeviceManage reads the link speed from it).
using System.Management;

namespace FwUpdateAPI
{
    public abstract class SdkTbtBase
    {
        protected SdkTbtBase(ManagementObject mo)
        {
            Mo = mo;
        }

        protected ManagementObject Mo { get; private set; }
    }
}
