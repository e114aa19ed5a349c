/*
 * Editing modes for the editor, with None as the zero default.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DorleRex.Helper;
using DorleRex.Timeline.ViewModels;

namespace DorleRex.ViewModels
{
    public enum EditModes
    {
        None, Subtitle, Zoom, Effects, Audio, Appearance
    }
}
