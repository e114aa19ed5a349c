/*
 * Declares the callback interface that native COM code calls to report server activity, plus one
 * managed delegate per callback. The activity covers client authentication data, connections,
 * disconnections, control keys, text messages, transfer requests, data chunks, transfer info and
 * timeouts. A uint client id runs through most callbacks, and the transfer callbacks add a uint
 * tid, so data chunks and info reports can be matched to the request that opened them. Byte
 * payloads arrive as SAFEARRAYs of unsigned bytes and text as BSTRs, marshalled to byte[] and
 * string.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ABServer
{
    /// <summary>
    /// The GUID and IUnknown layout must match the native definition, and member order here is
    /// vtable order, so reordering or inserting methods changes which native slot each call
    /// reaches.
    /// </summary>
    [ComImport]
    [Guid("A4747DE5-24EC-48C3-9CD8-F6E8A88331D3")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [TypeLibType(TypeLibTypeFlags.FNonExtensible)]
    public interface IABServerEvents
    {
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void OnAuthenticateClient([In] int qrWidth, [In] int qrHeight, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UI1), In] byte[] qrData, [MarshalAs(UnmanagedType.BStr), In] string qrAlpha);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void OnClientConnected([In] uint id);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void OnClientDisconnected([In] uint id);

        /// <summary>
        /// accepted is passed in and copied back out, so the handler can report whether it took the
        /// key.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void OnControlKey([In] uint id, [In] ControlKeys key, [In, Out] ref bool accepted);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void OnTextMessage([In] uint id, [In] int mid, [MarshalAs(UnmanagedType.BStr), In] string text);

        /// <summary>
        /// pos and accept are copied back to the caller, so the handler returns a position and an
        /// acceptance flag for the transfer named by tid.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void OnTransferRequest([In] uint id, [In] uint tid, [MarshalAs(UnmanagedType.BStr), In] string name, [MarshalAs(UnmanagedType.BStr), In] string type, [In] ulong size, [In, Out] ref ulong pos, [In, Out] ref bool accept);

        /// <summary>
        /// offset gives this chunk's position within the transfer named by tid.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void OnTransferData([In] uint id, [In] uint tid, [In] long offset, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UI1), In] byte[] data);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void OnTransferInfo([In] uint infoType, [In] uint id, [In] uint tid, [In] uint finishType, [In] ulong progress);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void OnTimeout([In] uint id);
    }

    /// <summary>
    /// The delegates mirror the callback signatures one for one, so a signature change must be made
    /// in both places.
    /// </summary>
    [ComVisible(false)]
    public delegate void IABServerEvents_OnAuthenticateClientEventHandler([In] int qrWidth, [In] int qrHeight, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UI1), In] byte[] qrData, [MarshalAs(UnmanagedType.BStr), In] string qrAlpha);

    [ComVisible(false)]
    public delegate void IABServerEvents_OnClientConnectedEventHandler([In] uint id);

    [ComVisible(false)]
    public delegate void IABServerEvents_OnClientDisconnectedEventHandler([In] uint id);

    /// <summary>
    /// This delegate takes out bool where the interface takes ref bool, so a handler must assign
    /// accepted and never sees the value the caller passed in.
    /// </summary>
    [ComVisible(false)]
    public delegate void IABServerEvents_OnControlKeyEventHandler([In] uint id, [In] ControlKeys key, [Out] out bool accepted);

    [ComVisible(false)]
    public delegate void IABServerEvents_OnTextMessageEventHandler([In] uint id, [In] int mid, [MarshalAs(UnmanagedType.BStr), In] string text);

    /// <summary>
    /// pos and accept are out here but ref in the interface, so every handler must set both before
    /// returning.
    /// </summary>
    [ComVisible(false)]
    public delegate void IABServerEvents_OnTransferRequestEventHandler([In] uint id, [In] uint tid, [MarshalAs(UnmanagedType.BStr), In] string name, [MarshalAs(UnmanagedType.BStr), In] string type, [In] ulong size, [Out] out ulong pos, [Out] out bool accept);

    [ComVisible(false)]
    public delegate void IABServerEvents_OnTransferDataEventHandler([In] uint id, [In] uint tid, [In] long offset, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UI1), In] byte[] data);

    [ComVisible(false)]
    public delegate void IABServerEvents_OnTransferInfoEventHandler([In] uint infoType, [In] uint id, [In] uint tid, [In] uint finishType, [In] ulong progress);
    
    [ComVisible(false)]
    public delegate void IABServerEvents_OnTimeoutEventHandler([In] uint id);
}
