using System;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Windows.Threading;
using Ellemex.Framework.MediaLibrary.Helper;
using Elnolin.DataModel;
using Elnolin.Sdk.ViewModels;
using NMCoFoundationLib;

namespace Elnolin.Helper
{
    /// <summary>
    /// Writes a slideshow to a video file: the slideshow becomes a timeline in the target's resolution, which the
    /// engine's timeline transcoder writes with the profile of the target format. The engine's named events come
    /// back as <see cref="TranscoderEvent"/> (on the creating thread), progress (in percent) and the time left as
    /// property changes.
    /// </summary>
    public sealed class Transcoder : INotifyPropertyChanged, IDisposable
    {
        private const string TimelineTranscoderId = "NMT.TranscoderId.Timeline..{1DEEF8A5-F0C0-4179-ADD4-11DAD26F5E87}";
        private const string CompletedEvent = "NMT.Event.Completed..{BDE258F5-69B5-4157-B3A5-91047DC7C6F1}";

        private readonly DispatcherTimer pollTimer;
        private IMyTranscoder transcoder;
        private INMCFEventQueue eventQueue;
        private INMCFEventSubscription subscription;
        private Uri target;
        private DateTime started;
        private double progress;
        private TimeSpan totalRemainTime;

        public Transcoder()
        {
            pollTimer = new DispatcherTimer(TimeSpan.FromMilliseconds(200), DispatcherPriority.Background, PollTimer_Tick, Dispatcher.CurrentDispatcher);
            pollTimer.Stop();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public event EventHandler<TranscoderEventEventArgs> TranscoderEvent;

        /// <summary>
        /// The share of the current file written, in percent.
        /// </summary>
        public double Progress
        {
            get { return progress; }
        }

        public TimeSpan TotalRemainTime
        {
            get { return totalRemainTime; }
        }

        /// <summary>
        /// Starts writing the slideshow to the parameter's target file (any run still going is stopped first).
        /// False when the slideshow could not be made a timeline or the engine did not start.
        /// </summary>
        public bool BeginTranscode(ISlideshow slideshow, TranscoderParameter parameter)
        {
            if (slideshow == null)
            {
                throw new ArgumentNullException(nameof(slideshow));
            }

            if (parameter.Target == null)
            {
                throw new ArgumentException("The target is missing.", nameof(parameter));
            }

            Stop();
            try
            {
                var format = ToVideoFormat(parameter.Resolution);
                var timeline = slideshow.ToTimeline(format);
                var path = parameter.Target.LocalPath;
                Directory.CreateDirectory(Path.GetDirectoryName(path));

                var newTranscoder = new MyTranscoder(TimelineTranscoderId);
                int index = newTranscoder.AddTimeline(timeline);
                newTranscoder.SetProfile(index, parameter.Format, format, Elnolin.Properties.Settings.Default.PlayerHardwareAcceleration);
                newTranscoder.SetOutputFileName(index, Path.GetFileName(path));
                newTranscoder.SetTargetFolder(Path.GetDirectoryName(path));
                eventQueue = new NMCFEventQueueClass();
                subscription = newTranscoder.SubscribeForEvents(eventQueue, null);
                transcoder = newTranscoder;
                target = parameter.Target;
                started = DateTime.Now;
                SetProgress(0, TimeSpan.Zero);
                newTranscoder.StartTranscoder();
                pollTimer.Start();
                return true;
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
                return false;
            }
        }

        /// <summary>
        /// Asks the engine to end the run; its completion still comes as the completed event.
        /// </summary>
        public void BeginCancel()
        {
            var current = transcoder;
            if (current != null)
            {
                ThreadPool.QueueUserWorkItem(state => current.CancelTranscoder());
            }
        }

        /// <summary>
        /// Ends the run at once (waiting for the engine) and reports no more of it.
        /// </summary>
        public void Stop()
        {
            pollTimer.Stop();
            var current = transcoder;
            transcoder = null;
            if (subscription != null)
            {
                subscription.Unsubscribe();
                subscription = null;
            }

            eventQueue = null;
            if (current != null)
            {
                current.CancelTranscoder();
            }
        }

        public void Dispose()
        {
            Stop();
        }

        /// <summary>
        /// 16:9 in the resolution chosen, at 29.97 frames per second (the frame rate of the formats other than PAL).
        /// </summary>
        private static TimelineVideoFormat ToVideoFormat(TranscoderTargetResolution resolution)
        {
            var size = resolution == TranscoderTargetResolution.Resolution1080P ? new System.Windows.Size(1920, 1080)
                : resolution == TranscoderTargetResolution.Resolution480P ? new System.Windows.Size(854, 480)
                : new System.Windows.Size(1280, 720);
            return new TimelineVideoFormat
            {
                AspectRatio = NEE.TLAspectRatio.TLAR_16_9,
                Resolution = size,
                FrameDuration = FrameDuration.Fps29DPoint97
            };
        }

        private void PollTimer_Tick(object sender, EventArgs e)
        {
            var current = transcoder;
            var queue = eventQueue;
            if (current == null || queue == null)
            {
                pollTimer.Stop();
                return;
            }

            double done = current.GetProgress();
            var elapsed = DateTime.Now - started;
            SetProgress(done * 100, done > 0 ? TimeSpan.FromTicks((long)(elapsed.Ticks * (1 - done) / done)) : TimeSpan.Zero);

            while (queue.HasEvents())
            {
                var namedEvent = queue.PeekEvent() as INMCFNamedEvent;
                if (namedEvent == null)
                {
                    continue;
                }

                var name = namedEvent.GetName();
                if (name == CompletedEvent)
                {
                    pollTimer.Stop();
                }

                TranscoderEvent?.Invoke(this, new TranscoderEventEventArgs(name, current.GetErrorCode(), target));
                if (!ReferenceEquals(current, transcoder))
                {
                    // A handler started the next run (or stopped this one): its events are its own.
                    return;
                }
            }
        }

        private void SetProgress(double newProgress, TimeSpan remain)
        {
            if (newProgress != progress)
            {
                progress = newProgress;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Progress)));
            }

            if (remain != totalRemainTime)
            {
                totalRemainTime = remain;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(TotalRemainTime)));
            }
        }
    }
}
