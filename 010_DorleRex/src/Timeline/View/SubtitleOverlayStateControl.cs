/*
 * Supplies OverlayWindowHolder with a SubtitleOverlayControl window built from the holder's
 * DataContext.
 */
using CommonUI.Media;
using DorleRex.Helper;
using DorleRex.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using CommonUI.Controls;
using DorleRex.control;

namespace DorleRex.Timeline.View
{
    public class SubtitleOverlayStateControl : OverlayWindowHolder
    {
        SubtitleOverlayControl overlayControl;
        /// <summary>
        /// Each call replaces the field with a newly built window bound to the current DataContext.
        /// </summary>
        protected override Window CreateOverlayWindow()
        {
            if (overlayControl != null)
            {
                 overlayControl = null;
            }

            overlayControl = new SubtitleOverlayControl(this.DataContext);
            return overlayControl;
        }
    }
}
