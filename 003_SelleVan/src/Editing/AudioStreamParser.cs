using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Threading;
using SelleVan.AssetsManager;
using SelleVan.Common;

namespace SelleVan.Editing
{
    /// <summary>
    /// Audio stream parser
    /// </summary>
    public sealed class AudioStreamParser : DispatcherObject, IDisposable
    {
        #region event handlers

        private static AudioStreamParser _instance;

        /// <summary>
        /// Occurs when the parser starts.
        /// </summary>
        public event EventHandler ParserStart;

        /// <summary>
        /// Occurs when the parser stops.
        /// </summary>
        public event EventHandler ParserStop;

        /// <summary>
        /// Occurs when current progress was changed
        /// </summary>
        public event ProgressChangedEventHandler ProgressChanged;

        #endregion

        #region variables

        private DispatcherTimer _timer = new DispatcherTimer();
        AutoResetEvent _threadWakeupEvent = new AutoResetEvent(false);
        /// <summary>
        /// an action can be called before cancel task complete
        /// </summary>
        private Action _cancelAction = null;
        #endregion

        #region constructors
        private AudioStreamParser()
        {
            _timer.Tick += OnTick;
            // The timer ticks every 200 ms while a run is active.
            _timer.Interval = TimeSpan.FromMilliseconds(200);
        }

        /// <summary>
        /// Gets a singleton instance of <see cref="AudioStreamParser"/>.
        /// </summary>
        public static AudioStreamParser Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (typeof(AudioStreamParser))
                    {
                        if (_instance == null)
                        {
                            _instance = new AudioStreamParser();
                        }
                    }
                }

                return _instance;
            }
        }
        #endregion

        #region public methods

        /// <summary>
        /// Runs the parser's asynchronous operation.
        /// </summary>
        /// <param name="fileName">Full path name of file</param>
        /// <param name="streamId">The index of audio stream of this file to parser</param>
        /// <param name="cancelAction">The cancel operation</param>
        public void RunAsync(string fileName, int streamId, Action cancelAction)
        {
            // The cancel action is kept until NotifyParserStop clears it, so Cancel can call it.
            _cancelAction = cancelAction;

            _timer.Stop();
            var t = new Thread(() =>
            {
                try { }
                finally
                {
                    // Setting the event in finally means the caller is released even if the thread
                    // body throws.
                    _threadWakeupEvent.Set();
                }
            })
            {
                IsBackground = true
            };
            t.Start();

            _timer.Start();

            // This blocks the caller until the worker thread signals that it has started.
            _threadWakeupEvent.WaitOne();
        }

        /// <summary>
        /// Cancels the parser step.
        /// </summary>
        public void Cancel()
        {
            _timer.Stop();
            // The cancel action runs on the dispatcher thread and finishes before ParserStop is
            // raised.
            this.Dispatcher.Invoke(() =>
            {
                if (_cancelAction != null)
                    _cancelAction();
            });

            NotifyParserStop();
        }

        /// <summary>
        /// Releases all resources used by this component.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        #region private methods
        private void OnTick(object sender, EventArgs e)
        {

        }

        private void NotifyParserStart()
        {
            if (ParserStart != null)
            {
                ParserStart(this, EventArgs.Empty);
            }
        }

        private void NotifyProgressChanged(int progressPercentage)
        {
            if (ProgressChanged != null)
            {
                ProgressChanged(this, new ProgressChangedEventArgs(progressPercentage, null));
            }
        }

        private void NotifyParserStop()
        {
            if (ParserStop != null)
            {
                ParserStop(this, EventArgs.Empty);
            }

            // The action is cleared after the event, so a second Cancel does not run it again.
            _cancelAction = null;
        }

        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                _timer.Stop();
            }
        }
        #endregion

        #region private properties
        private bool IsRunning { get { return false; } }
        #endregion
    }
}
