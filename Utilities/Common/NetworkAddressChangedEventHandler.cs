namespace Utilities.Common
{
    /// <summary>An address of this machine came (available) or went.</summary>
    public delegate void NetworkAddressChangedEventHandler(string ip, bool available);
}
