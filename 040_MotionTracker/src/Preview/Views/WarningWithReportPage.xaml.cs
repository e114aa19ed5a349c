/*
 * Six warning kinds, numbered implicitly from 0 (CodecErrorWarning) to 5 (FileUnsupport), so
 * inserting a member renumbers every member after it.
 */
using System.Diagnostics.Eventing.Reader;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using SelleVan.EditingUI;

#pragma warning disable 436
using MFEditing;
#pragma warning restore 436

namespace MotionTracker.Preview.Views
{
    public enum WarningType
    {
        CodecErrorWarning,
        ClearAllWarning,
        SeekErrorWarning,
        DX11UnsupportedWarning,
        OutOfMemoryWarning,
        FileUnsupport
    }
}
