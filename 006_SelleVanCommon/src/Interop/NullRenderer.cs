using System;
using System.Runtime.InteropServices;

namespace SelleVan.Common.Interop
{
    /// <summary>
    /// The DirectShow Null Renderer filter (CLSID_NullRenderer).
    /// </summary>
    [ComImport, Guid("c1f400a4-3f08-11d3-9f0b-006008039e37")]
    public class NullRenderer
    {
    }
}
