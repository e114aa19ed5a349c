/*
 * Sums the amounts passed to Fill. Once per second a thread-pool timer hands the total since the
 * last tick to OnSpeedSmoothed and restarts the sum at zero.
 */
using System;
using System.Threading;

namespace NorveBex.Util
{
    public class SpeedBucket
    {
        readonly static TimeSpan smoothInterval = TimeSpan.FromSeconds(1);

        /// <summary>lazily instantiated</summary>
        Timer _timer;
        long _speed;

        public event EventHandler<long> OnSpeedSmoothed;
        public void Fill(long value)
        {
            lock (this)
            {
                // Started by the first Fill with zero due time; after Reset, the next Fill starts
                // a new timer.
                _timer = _timer ?? new Timer((_) =>
                {
                    long speed = Interlocked.Exchange(ref _speed, 0);
                    OnSpeedSmoothed?.Invoke(this, speed);
                }, null, TimeSpan.Zero, smoothInterval);
            }

            Interlocked.Add(ref _speed, value);
        }

        public void Reset()
        {
            Interlocked.Exchange(ref _speed, 0);
            _timer?.Change(-1, -1);
            _timer?.Dispose();
            _timer = null;
        }
    }
}
