using System;
using System.Runtime.InteropServices;

namespace SelleVan.Common.Interop
{
    /// <summary>
    /// The DirectShow Sample Grabber filter (CLSID_SampleGrabber).
    /// </summary>
    [ComImport, Guid("c1f400a0-3f08-11d3-9f0b-006008039e37")]
    public class SampleGrabber
    {
    }
}
