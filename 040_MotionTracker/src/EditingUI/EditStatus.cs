/*
 * Editing states, with None as the default value of any unassigned field.
 */
using System.Windows;
using System.Windows.Controls;

namespace MotionTracker.EditingUI
{
    public enum EditStatus
    {
        None,
        Close,
        Ready,
        Open
    }
}
