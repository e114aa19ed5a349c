/*
 * Supplies one fixed view-mode choice: a localized title, a string key naming the target view
 * mode, and an always-true enabled flag.
 */
using Elnolin.Resources;
using Elnolin.Sdk.Composition;
using System.ComponentModel.Composition;

namespace Elnolin.ViewModels
{
    public class DeviceImageVideoViewModeSelector : IViewModeSelector
    {
        public string Title {  get { return Strings.IDS_PHOTOS_AND_VIDEOS;  } }

        public object ViewMode { get { return "Moveit.DeviceImageVideoBrowsing"; } }

        /// <summary>
        /// No item context accompanies this mode.
        /// </summary>
        public object ItemContext { get { return null; } }

        public bool IsEnabled { get { return true; } }
    }
}
