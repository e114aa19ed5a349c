using System;
using System.Runtime.InteropServices;

namespace SelleVan.Common.Interop
{
    /// <summary>
    /// The DirectShow system device enumerator (CLSID_SystemDeviceEnum).
    /// </summary>
    [ComImport, Guid("62BE5D10-60EB-11d0-BD3B-00A0C911CE86")]
    public class CreateDevEnum
    {
    }
}
