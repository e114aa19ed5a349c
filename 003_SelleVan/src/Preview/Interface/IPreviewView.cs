/*
 * Gives access to the preview area: its playback controller, background rendering, tracking shape
 * and area, seeking, and commands on the selected effects.
 */
using SelleVan.Utilities;
using SelleVan.Common;
using NEEPro;
using System.Windows;

namespace SelleVan.Preview.Interface
{
    public interface IPreviewView
    {
        IPlaybackController MainPlayback { get; }
        IBackgroundRender BGRendering { get; }

        void ClearPreviewSelection();

        /// <summary>
        /// Default parameter values such as modify = true here and startTracking = false on Seek
        /// are compiled into each call site, so changing them needs the callers rebuilt.
        /// </summary>
        void UpdateTrackerShape(bool visible, int shape, bool modify = true);

        TLRect GetTrackArea();

        void SetTrackArea(TLRect tLRect);

        void Seek(long v1, bool startTracking = false);

        TLGeometry GetTrackShape();

        void Refresh();

        void StopMotionTracking();

        int GetEnableHWA();

        void UndoEffectDelete();
        void DeleteSelectEffect();
        void CopyCurrentEffect();
        void PasteCurrentEffect();
        void HorizontalFlipEffect();
        void VerticalFlipEffect();
        void TopCurrentEffect();
        void BottomCurrentEffect();

        void UpdateSelectedClipArtUrl(string url);
        FrameworkElement GetPlayerPanel();
        void CleanAdornCache();

        void SelectAllEffectItem();

        void ClockWiseEffectItem(double angle);
    }
}
