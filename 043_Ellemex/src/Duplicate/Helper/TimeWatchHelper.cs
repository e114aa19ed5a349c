/*
 * Keeps named stopwatches in one lazily created shared instance, so code can start and stop timing
 * by string id from different places. Start resets and restarts the watch for an id, creating it
 * on first use. Stop halts the watch and returns the elapsed time in whole seconds; entries stay
 * in the dictionary for reuse.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace Ellemex.Duplicate.Helper
{
    public class TimeWatchHelper
    {
        static TimeWatchHelper instance;

        public static TimeWatchHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new TimeWatchHelper();
                }
                return instance;
            }
        }

        public void Start(string id)
        {
            Stopwatch watch = null;
            if (watches.ContainsKey(id))
            {
                watch = watches[id];
            }
            else
            {
                watch = new Stopwatch();
                watches.Add(id, watch);
            }
            if (watch != null)
            {
                watch.Reset();
                watch.Start();
            }
        }
        public long Stop(string id)
        {
            Stopwatch watch;
            if (watches.TryGetValue(id, out watch) && watch != null)
            {
                watch.Stop();
                // Integer division truncates, so 2999 ms gives 2. An id that was never started
                // gives 0, and calling Stop again returns the same elapsed time.
                return watch.ElapsedMilliseconds / 1000;
            }
            return 0;
        }

        private Dictionary<string, Stopwatch> watches = new Dictionary<string, Stopwatch>();
    }


}
