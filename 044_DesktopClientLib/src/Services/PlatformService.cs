using System;
using DesktopClientLib.ServiceHttpClient;

namespace DesktopClientLib.Services
{
    /// <summary>
    /// Wrapper for the device's platform service, built on the same request pattern as the other
    /// services.
    /// </summary>
    public class PlatformService : AbstractService
    {
        public static PSPlatformInfo getPlatformInfo(ServiceClient client, OnReadyStateChangeListener listener)
        {
            ServiceQueryParams _params = new ServiceQueryParams();
            String uri = "PlatformService/getPlatformInfo";
            ServiceResponse response = client.OpenRequest(new Uri(uri, UriKind.Relative), _params).Send("GET", listener);
            response.EnsureResponseIsSuccessful();
            return response.Content.ReadAsXmlSerializable<PSPlatformInfo>();
        }
    }
}
