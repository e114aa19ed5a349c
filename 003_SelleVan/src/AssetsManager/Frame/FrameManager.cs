using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Media.Imaging;
using SelleVan.Common;

namespace SelleVan.AssetsManager.Frame
{
    /// <summary>
    /// Takes frames one at a time on a worker thread, in the order they were asked for.
    /// </summary>
    public sealed class FrameManager
    {
        private static readonly FrameManager _instance = new FrameManager();
        private readonly Queue<KeyValuePair<FrameGrabber, AssetFrame>> _requests = new Queue<KeyValuePair<FrameGrabber, AssetFrame>>();
        private readonly object _locker = new object();
        private bool _busy;
        private bool _paused;
        private Thread _worker;

        private FrameManager()
        {
        }

        public static FrameManager Instance
        {
            get { return _instance; }
        }

        public void RetrieveFrame(FrameGrabber grabber, AssetFrame frame)
        {
            if (grabber == null)
            {
                throw new ArgumentNullException("grabber");
            }
            if (frame == null)
            {
                throw new ArgumentNullException("frame");
            }
            lock (_locker)
            {
                _requests.Enqueue(new KeyValuePair<FrameGrabber, AssetFrame>(grabber, frame));
                if (_worker == null)
                {
                    _worker = new Thread(Work) { IsBackground = true, Name = "FrameManager" };
                    _worker.Start();
                }
                Monitor.PulseAll(_locker);
            }
        }

        /// <summary>
        /// Drops the frames not taken yet, waits for the one being taken and takes no other until
        /// StartWorkThreadForClosingPlayer, so the player can be closed while nothing reads from it.
        /// </summary>
        public void PauseWorkThreadForClosingPlayer()
        {
            lock (_locker)
            {
                _paused = true;
                _requests.Clear();
                while (_busy)
                {
                    Monitor.Wait(_locker);
                }
            }
        }

        /// <summary>
        /// Lets the worker take frames again once the player is closed.
        /// </summary>
        public void StartWorkThreadForClosingPlayer()
        {
            lock (_locker)
            {
                _paused = false;
                Monitor.PulseAll(_locker);
            }
        }

        private void Work()
        {
            while (true)
            {
                KeyValuePair<FrameGrabber, AssetFrame> request;
                lock (_locker)
                {
                    while (_requests.Count == 0 || _paused)
                    {
                        Monitor.Wait(_locker);
                    }
                    request = _requests.Dequeue();
                    _busy = true;
                }
                BitmapSource bitmap = null;
                try
                {
                    bitmap = request.Key.Grab(request.Value);
                }
                catch (Exception ex)
                {
                    NVTrace.ExceptionOutput(ex);
                }
                lock (_locker)
                {
                    _busy = false;
                    Monitor.PulseAll(_locker);
                }
                request.Value.Complete(bitmap);
            }
        }
    }
}
