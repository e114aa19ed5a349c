// Stand-in for ManagedUPnP's Service: one search answer (unique service name and type) and the
// device that offers it.
namespace ManagedUPnP
{
    public class Service
    {
        public string Id { get; internal set; }
        public string ServiceTypeIdentifier { get; internal set; }
        public Device Device { get; internal set; }
    }
}
