/*
 * Declares the COM interface for acting on one connected client: reading its id, sending it text,
 * starting and cancelling file transfers, and disconnecting it.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ABServer
{
    [ComImport]
    [Guid("C88043E8-CC69-4A42-BE4E-ABE0F5ACD339")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [TypeLibType(TypeLibTypeFlags.FNonExtensible)]
    public interface IClientControl
    {
        [DispId(1610678272)]
        uint ClientId { [MethodImpl(MethodImplOptions.InternalCall)] get; }

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SendTextMessage([In] int id, [MarshalAs(UnmanagedType.BStr), In] string text);
        
        /// <summary>
        /// Returns a uint id for the new transfer, while CancelTransfer below takes an int id.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        uint StartTransfer([MarshalAs(UnmanagedType.BStr), In] string filename, [MarshalAs(UnmanagedType.BStr), In] string mimeType);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void CancelTransfer([In] int id);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Disconnect();
    }
}
