// Stand-in for 32feet.NET's ClassOfDevice: the device class bits a remote device reports.
namespace InTheHand.Net.Bluetooth
{
    public sealed class ClassOfDevice
    {
        private readonly uint cod;

        public ClassOfDevice(uint cod)
        {
            this.cod = cod;
        }

        public override string ToString()
        {
            return cod.ToString("X");
        }
    }
}
