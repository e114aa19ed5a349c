/*
 * Builds the timeline graph so that video passes from the editing engine through a color
 * conversion filter into a VMR renderer drawing into the window handle HWndVideo. Audio connects
 * directly from the engine. Updates, transport and seeking come from D3DImageTimelineBuilder. The
 * conversion filter reference is released in the finally block whether the build succeeds or
 * fails.
 */
using System;
using System.Runtime.InteropServices;

using SelleVan.Common.Interop;

using NEE;

using NNE;

namespace SelleVan.Common
{
    /// <summary>
    /// Timeline player with window handle output and without CPU graph.
    /// </summary>
    internal class HWndTimelineBuilder : D3DImageTimelineBuilder
    {
        protected override void BuildGraph(NeTimeline timeline)
        {
            VerifyAccess();

            FreeResources();

            IBaseFilter encodeFilter = null;

            try
            {
                var editingEngine = CreateEditingEngineFilter(timeline);
                
                encodeFilter = ConnectColorCvrtFilter(editingEngine);

                // The window handle is checked only after the engine and conversion filter exist;
                // a zero handle throws, and the general catch reports it as a media failure while
                // the finally block still releases the filter.
                if (HWndVideo == IntPtr.Zero)
                {
                    throw new ArgumentException();
                }
				
				bool connectVideoRenderSucess = ConnectVMRHwnd(encodeFilter, HWndVideo);
				bool connectAudioRenderSuccess = ConnectAudioRenderer(editingEngine);
				// | makes both connections run, so the graph is accepted if either the window
				// video renderer or the audio renderer connected.
				if (connectVideoRenderSucess | connectAudioRenderSuccess)
                {
                    SetupFilterGraph();
                    _isNeeLoaded = true;

                    NotifyMediaOpened();
                    NotifyMediaUpdated();
                    SetEditingMode(true);
                }
                else
                {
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
                if (encodeFilter != null)
                {
                    Marshal.ReleaseComObject(encodeFilter);
                }
            }
        }
    }
}
