/*
 * Plays an NeTimeline through a DirectShow filter graph that runs on the dispatcher thread.
 * BuildGraph(PlayBackSource) picks one of three paths: rebuilding only the audio renderer,
 * updating the existing pins' timeline groups in place, or tearing the graph down and building it
 * again. Timeline group 0 goes to the video pin and group 1 to the audio pin. _isNeeLoaded records
 * whether the last build or update succeeded, and Play, Pause and Stop are dropped while it is
 * false. Position and rate are read from the video pin's IMediaSeeking when the pin implements it.
 */
using System;
using System.Runtime.InteropServices;
using SelleVan.Common.Interop;
using NEE;

namespace SelleVan.Common
{
    /// <summary>
    /// Timeline media player with D3DImage.
    /// </summary>
    internal class D3DImageTimelineBuilder : DirectShowBuilder
    {
        /// <summary>
        /// HRESULT values compared against COMException.ErrorCode in UpdateGraph and
        /// UpdateAudioFormat; each one selects a different failure branch there.
        /// </summary>
        private const int BuffersOutstandingError = -2147220976;

        private const int CannotConnectError = -2147220969;

        private const int TimelineGroupNotFoundError = -1610088445;

        /// <summary>
        /// Set true after a successful build or update and false on most failures; the
        /// TimelineGroupNotFoundError and out-of-memory branches leave it unchanged.
        /// </summary>
        protected bool _isNeeLoaded;

        #region IMediaObject implementation

        public override long Position
        {
            get
            {
                // Runs on the dispatcher thread through TryInvoke and reads the video pin's
                // current position; when that pin is missing or lacks IMediaSeeking, it falls back
                // to the base position.
                return (long)Dispatcher.TryInvoke(new GetProperty(() =>
                                                                      {
                                                                          long position = 0;
                                                                          IMediaSeeking mediaSeeking =
                                                                              _neeVideoPin as IMediaSeeking;

                                                                          if (mediaSeeking != null)
                                                                          {
                                                                              mediaSeeking.GetCurrentPosition(out position);
                                                                          }
                                                                          else
                                                                          {
                                                                              position = base.Position;
                                                                          }

                                                                          return position;
                                                                      }));
            }
        }

        public override double SpeedRatio
        {
            get
            {
                return (double)Dispatcher.TryInvoke(new GetProperty(() =>
                                                                        {
                                                                            // Stays 1.0 only if GetRate does not write it;
                                                                            // otherwise it is replaced by the video pin's rate
                                                                            // or by the base rate.
                                                                            double rate = 1.0;

                                                                            IMediaSeeking mediaSeeking =
                                                                                _neeVideoPin as IMediaSeeking;

                                                                            if (mediaSeeking != null)
                                                                            {
                                                                                mediaSeeking.GetRate(out rate);
                                                                            }
                                                                            else
                                                                            {
                                                                                rate = base.SpeedRatio;
                                                                            }

                                                                            return rate;
                                                                        }));
            }
            set
            {
                // The same rate is set on the video pin and the audio pin separately, so audio and
                // video stay at one speed; a pin that is null or lacks IMediaSeeking is skipped.
                Dispatcher.TryInvoke((Action)(() =>
                {
                    IMediaSeeking mediaSeeking = _neeVideoPin as IMediaSeeking;
                    if (mediaSeeking != null)
                    {
                        mediaSeeking.SetRate(value);
                    }
					IMediaSeeking mediaAudioSeeking = _neeAudioPin as IMediaSeeking;
						if (mediaAudioSeeking != null)
						{
							mediaAudioSeeking.SetRate(value);
						}
    
                }));
            }
        }

        #endregion

        #region IMediaControl implementation

        /// <summary>
        /// Calls made before a graph is loaded, or after a failed build, are silently ignored
        /// rather than passed to the base player.
        /// </summary>
        public override void Play()
        {
            if (_isNeeLoaded)
            {
                base.Play();
            }
        }

        public override void Pause()
        {
            if (_isNeeLoaded)
            {
                base.Pause();
            }
        }

        public override void Stop()
        {
            if (_isNeeLoaded)
            {
                base.Stop();
            }
        }

        #endregion


        // called by smart player
        public override void BuildGraph(PlayBackSource source)
        {
            // IsUpdateAudio is checked first, so it wins even when IsRebuild is also set.
            // Otherwise an existing video pin with IsRebuild false is updated in place, and
            // anything else is built from scratch. For example, the first open has no video pin,
            // so it takes the full BuildGraph path.
            Dispatcher.TryInvoke(new Action(() =>
                                                  {
                                                      if (source.IsUpdateAudio)
                                                      {
                                                          UpdateAudioFormat(source.Timeline);
                                                      }                                                      
                                                      else if (_neeVideoPin != null && !source.IsRebuild)
                                                      {
                                                          UpdateGraph(source.Timeline);
                                                      }
                                                      else
                                                      {
                                                          BuildGraph(source.Timeline);
                                                      }
                                                  }));

        }

        public override void BuildGraphAsync(PlayBackSource source)
        {
            // Queues the same work with BeginInvoke and returns at once; any failure is reported
            // later through the Notify events, not to the caller.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                BuildGraph(source);
            }));
        }


        #region virtual implementation by sub class

        protected virtual void BuildGraph(NeTimeline timeline)
        {
            // VerifyAccess confines graph work to the dispatcher thread, and FreeResources tears
            // down the previous graph before a new one is built over it.
            VerifyAccess();

            FreeResources();

            try
            {
                var editingEngine = CreateEditingEngineFilter(timeline);		
				
				bool connectVideoRenderSucess = ConnectVMR9CusAllc(editingEngine);
				bool connectAudioRenderSuccess = ConnectAudioRenderer(editingEngine);
				// The non-short-circuit | runs both connection attempts, so audio is still
				// connected when video succeeds. The graph is accepted if at least one renderer
				// connected.
				if (connectVideoRenderSucess |connectAudioRenderSuccess)
                {
                    // The graph is set up before _isNeeLoaded is set and the opened and updated
                    // notifications are raised, so listeners find a usable graph; editing mode is
                    // switched on last.
                    SetupFilterGraph();
                    _isNeeLoaded = true;

                    NotifyMediaOpened();
                    NotifyMediaUpdated();
                    SetEditingMode(true);
                }
                else
                {
                    // When neither renderer connects, this exception reaches the general catch
                    // below, which clears _isNeeLoaded and reports a media failure.
                    throw new InvalidOperationException();
                }
            }
            catch (OutOfMemoryException ex)
            {
                NVTrace.ExceptionOutput(ex);
                // Out-of-memory is reported separately from a media failure and does not reset
                // _isNeeLoaded.
                NotifyOutOfMemory(true);
            }
            catch (Exception ex)
            {
                NVTrace.ExceptionOutput(ex);
                _isNeeLoaded = false;
                NotifyMediaFailed(ex);
            }
        }

        public override void SetEditingMode(bool isEnabled)
        {
            // Switches the source filter between editing and standalone engine mode. Nothing
            // happens when no source filter exists, and any exception, including a failed cast, is
            // swallowed.
            Dispatcher.TryInvoke((Action) (() =>
            {
                try
                {
                    if (_sourceFilter != null)
                    {
                        var editingEngine = (INeEditingEngineModeEx)_sourceFilter;
                        editingEngine.EngineMode = isEnabled ? NES_EngineMode.NES_EngineMode_Editing : NES_EngineMode.NES_EngineMode_Standalone;
                    }

                }
                catch (Exception)
                {
                }
            }));
        }

        protected virtual void UpdateGraph(NeTimeline timeline)
        {
            VerifyAccess();

            // An in-place update needs an existing video pin; without one, the call falls back to
            // a full build.
            if (_neeVideoPin == null)
            {
                BuildGraph(timeline);
                return;
            }

            try
            {
                AdjustMemoryThresholdByTimeLine(timeline);

			    /* check if NeTimelineGroup of audio is changed */
                if (_neeAudioPin != null)
                {
                    // If the bits per sample, channel count or sample rate in timeline group 1
                    // differ from the audio pin's current group, the audio renderer path is
                    // rebuilt and media-opened is raised again. Otherwise the pin just takes the
                    // new group.
                    if(_neeAudioPin.TimelineGroup.OutputFormat.AudioFormat.BitsPerSample != timeline.GetGroup(1).OutputFormat.AudioFormat.BitsPerSample || 
						_neeAudioPin.TimelineGroup.OutputFormat.AudioFormat.Channels != timeline.GetGroup(1).OutputFormat.AudioFormat.Channels ||
						_neeAudioPin.TimelineGroup.OutputFormat.AudioFormat.SamplesPerSecond != timeline.GetGroup(1).OutputFormat.AudioFormat.SamplesPerSecond)
                    {
                        RebuildAudioTimeline(timeline);
                        NotifyMediaOpened();
                    }
                    else
                    {
                        _neeAudioPin.UpdateTimelineGroup(timeline.GetGroup(1));
                    }
                }

                if (_neeVideoPin != null)
                {
                    _neeVideoPin.UpdateTimelineGroup(timeline.GetGroup(0));
                    NotifyMediaUpdated();
                }

                // Pending seeks are cleared before seeking is rebound to the graph's
                // IMediaSeeking, so no seek queued against the old timeline runs on the new one.
                ClearPendingSeeks();

                SetMediaSeekingInterface(_graph as IMediaSeeking);

                _isNeeLoaded = true;
            }
            catch (COMException ex)
            {
                // Outstanding buffers and failed connections mark the graph unloaded and report
                // failure. A missing timeline group is only traced and keeps the current state.
                // Any other COM error is reported without touching _isNeeLoaded.
                if (ex.ErrorCode == BuffersOutstandingError)
                {
                    _isNeeLoaded = false;
                    NVTrace.ErrorOutput("One or more buffers are still active in render.");
                    NotifyMediaFailed(ex);
                }
                else if(ex.ErrorCode == CannotConnectError)
                {
                    _isNeeLoaded = false;
                    NVTrace.ErrorOutput("No combination of filters could be found to connect the two filters.");
                    NotifyMediaFailed(ex);
                }
                else if (ex.ErrorCode == TimelineGroupNotFoundError)
                {
                    NVTrace.TraceOutput("The track or source is missing in coming timeline group, it can be safely ignore.");
                    //do nothing;
                }
                else
                {
                    NVTrace.ExceptionOutput(ex);
                    NotifyMediaFailed(ex);
                }
            }
            catch (OutOfMemoryException ex)
            {
                NVTrace.ExceptionOutput(ex);
                NotifyOutOfMemory(true);
            }
            catch (ArgumentException ex)
            {
                NVTrace.ExceptionOutput(ex);
                // Target unit already rendered
                NotifyMediaFailed(ex);
            }
        }

        protected virtual void UpdateAudioFormat(NeTimeline timeline)
        {
            VerifyAccess();

            // Unlike UpdateGraph, this path rebuilds the audio renderer without comparing formats
            // and leaves the video pin's timeline group unchanged.
            if (_neeVideoPin == null)
            {
                BuildGraph(timeline);
                return;
            }

            try
            {
                if (_neeAudioPin != null)
                {
                    RebuildAudioTimeline(timeline);
                }

                NotifyMediaUpdated();

                _isNeeLoaded = true;
            }
            catch (COMException ex)
            {
                if (ex.ErrorCode == BuffersOutstandingError)
                {
                    _isNeeLoaded = false;
                    NVTrace.ErrorOutput("One or more buffers are still active in render.");
                    NotifyMediaFailed(ex);
                }
                else if (ex.ErrorCode == CannotConnectError)
                {
                    _isNeeLoaded = false;
                    NVTrace.ErrorOutput("No combination of filters could be found to connect the two filters.");
                    NotifyMediaFailed(ex);
                }
                else if (ex.ErrorCode == TimelineGroupNotFoundError)
                {
                    NVTrace.TraceOutput("The track or source is missing in coming timeline group, it can be safely ignore.");
                    //do nothing;
                }
                else
                {
                    NVTrace.ExceptionOutput(ex);
                    NotifyMediaFailed(ex);
                }
            }
            catch (OutOfMemoryException ex)
            {
                NVTrace.ExceptionOutput(ex);
                NotifyOutOfMemory(true);
            }
            catch (ArgumentException ex)
            {
                NVTrace.ExceptionOutput(ex);
                // Target unit already rendered
                NotifyMediaFailed(ex);
            }
        }

        protected virtual void RebuildAudioTimeline(NeTimeline timeline)
        {
            // Stops playback (only when loaded), disconnects the audio pin and hands it timeline
            // group 1. The renderer named AUDIORENDERNAME is then removed, released and recreated
            // under the same name. If no such renderer is found, the pin is left disconnected with
            // its new group. Exceptions during recreation are logged and swallowed, so callers
            // still go on to mark the graph loaded.
            Stop();
            _graph.Disconnect(_neeAudioPin as IPin);

            _neeAudioPin.UpdateTimelineGroup(timeline.GetGroup(1));

            IBaseFilter audioRender = null;
            if (_graph.FindFilterByName(AUDIORENDERNAME, out audioRender) >= 0 && audioRender!=null)
            {
                _graph.RemoveFilter(audioRender);
                Marshal.ReleaseComObject(audioRender);
                audioRender = null;

                // Try to NeAudioRender at first, and use default AudioRender it it does not exist.
                // Try NeAudioRender firstly, because AudioRender will try to get NeAudioRender before create itself.
				try
				{
					try
					{
						audioRender = new NeAudioRender() as IBaseFilter;					   
                            
					}
					catch (COMException)
					{
						audioRender = null;
					}
					if (audioRender == null)
					{
						audioRender = new AudioRender() as IBaseFilter;
					}
					DsError.ThrowExceptionForHR(_graph.AddFilter(audioRender, AUDIORENDERNAME));
                   
					// Connects to the new renderer's first input pin; if the renderer exposes
					// none, the audio pin stays disconnected.
					var pAudioInPin = DsFindPin.ByDirection(audioRender, PinDirection.Input, 0);
					if (pAudioInPin != null)
					{
                        _graph.ConnectDirect(_neeAudioPin as IPin, pAudioInPin, null);
                    }
				}
				catch (Exception e)
				{
						NVTrace.ExceptionOutput(e);
				}
            }
        }

        #endregion

        protected override long GetPosition(long pts)
        {
            long post = 0;
            var mediaSeeking = _neeVideoPin as IMediaSeeking;

            // Converts pts to media time through the video pin's seeking interface. If the
            // conversion returns a failing HRESULT, the current position is used instead, and
            // without a seeking interface the result is 0.
            if (mediaSeeking != null && mediaSeeking.ConvertTimeFormat(out post, TimeFormat.MediaTime, pts, TimeFormat.None) < 0)
            {
                mediaSeeking.GetCurrentPosition(out post);
            }

            return post;
        }
    }
}
