// Stand-in for 32feet.NET's ServiceRecord: one SDP record of a remote device (no attributes are read here).
namespace InTheHand.Net.Bluetooth
{
    public sealed class ServiceRecord
    {
    }
}
