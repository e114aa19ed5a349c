/*
 * Builds the timeline graph the same way as its base class, except that the editing engine's video
 * goes to NeVideoRender instead of the custom-allocator VMR9 renderer. Transport calls, in-place
 * updates, audio rebuilding and seeking all come from D3DImageTimelineBuilder.
 */
using System;
using System.Runtime.InteropServices;
using SelleVan.Common.Interop;

using NEE;

namespace SelleVan.Common
{
    internal class GrabberTimelineBuilder : D3DImageTimelineBuilder
    {
        protected override void BuildGraph(NeTimeline timeline)
        {
            VerifyAccess();

            FreeResources();

            IBaseFilter colorCvrtFilter = null;
            IBaseFilter mixer = null;

            try
            {
                var editingEngine = CreateEditingEngineFilter(timeline);
				
				bool connectVideoRenderSucess = ConnectNeVideoRender(editingEngine);
				bool connectAudioRenderSuccess = ConnectAudioRenderer(editingEngine);
				// | rather than || makes the audio connection run even when the video connection
				// succeeded; the build fails only when both connections fail.
				if (connectVideoRenderSucess |connectAudioRenderSuccess)
                {
                    SetupFilterGraph();
                    _isNeeLoaded = true;

                    NotifyMediaOpened();
                    NotifyMediaUpdated();
                    SetEditingMode(true);
                }
                else
                {
                    // Caught by the general handler below, which clears _isNeeLoaded and raises a
                    // media failure.
                    throw new InvalidOperationException();
                }
            }
            catch (OutOfMemoryException ex)
            {
                NVTrace.ExceptionOutput(ex);
                NotifyOutOfMemory(true);
            }
            catch (Exception ex)
            {
                NVTrace.ExceptionOutput(ex);
                _isNeeLoaded = false;
                NotifyMediaFailed(ex);
            }
            finally
            {
                if (colorCvrtFilter != null)
                {
                    Marshal.ReleaseComObject(colorCvrtFilter);
                }

                if (mixer != null)
                {
                    Marshal.ReleaseComObject(mixer);
                }
            }
        }
    }
}
