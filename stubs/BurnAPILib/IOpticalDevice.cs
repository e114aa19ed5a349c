// Stand-in for the BurnAPI COM library: a recorder.
using System;

namespace BurnAPILib
{
    public interface IOpticalDevice
    {
        string GetProductName();
        void GetDiscStatus(out BurnAPIDiscStatus status, out BurnAPISessionStatus session);
        BurnAPIMediaType GetDiscType();
        /// <summary>Capacity of the disc in 2048-byte blocks.</summary>
        void GetDiscCapacity(out uint total, out uint used, out uint free);
        /// <summary>Opens (true) or closes the tray.</summary>
        void TrayMove(bool open);
        /// <summary>Write speeds the disc allows, in KB/s.</summary>
        uint[] GetCurrentWriteSpeeds();
        void SetWriteSpeed(uint speed);
    }
}
