// Stand-in for HidLibrary's HidDeviceCapabilities: the feature report length of a device.
namespace HidLibrary
{
    public class HidDeviceCapabilities
    {
        internal HidDeviceCapabilities(short featureReportByteLength)
        {
            FeatureReportByteLength = featureReportByteLength;
        }

        public short FeatureReportByteLength { get; private set; }
    }
}
