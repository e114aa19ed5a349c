using System;

namespace SelleVan.Common
{
    /// <summary>
    /// Observes a window message of a hosted window.
    /// </summary>
    public delegate void WndProcHandler(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam);
}
