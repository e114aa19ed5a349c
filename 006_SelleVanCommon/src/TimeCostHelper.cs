/*
 * Measures elapsed milliseconds with Environment.TickCount and traces them. An instance times a
 * using block and logs once on Dispose. The static Start and Stop pair shares a single global slot
 * for name and start tick. A cost of zero is not logged.
 */
namespace SelleVan.Common
{
    using System;

    public class TimeCostHelper : IDisposable
    {
        private int _internalTick;
        private string _internalName = string.Empty;
        private bool _disposed = false;

        public TimeCostHelper(string name)
        {
            this._internalName = name;
            this._internalTick = System.Environment.TickCount;
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            // Only the first Dispose logs. An empty name turns logging off.
            if (this._disposed)
                return;

            this._disposed = true;

            if (string.IsNullOrEmpty(this._internalName))
                return;

            // Example: start tick 1000 and dispose at tick 1250 log "name" costs 250 ms.
            var cost = System.Environment.TickCount - this._internalTick;
            if (cost > 0)
            {
                NVTrace.TraceOutput("\"{0}\" costs {1} ms.", this._internalName, cost);
            }

            this._internalName = string.Empty;
        }

        /// <summary>
        /// a type for tic toc record code performance
        /// </summary>
        private static string _name = string.Empty;
        /// <summary>
        /// One slot for the whole process, so a second Start before Stop replaces both the name and
        /// the start tick.
        /// </summary>
        private static int _startTick = 0;
        public static void Start(string name)
        {
            TimeCostHelper._name = name;
            TimeCostHelper._startTick = System.Environment.TickCount;
        }

        public static void Stop()
        {
            if (string.IsNullOrEmpty(TimeCostHelper._name))
                return;

            var cost = System.Environment.TickCount - TimeCostHelper._startTick;
            if (cost > 0)
            {
                NVTrace.TraceOutput("\"{0}\" costs {1} ms.", TimeCostHelper._name, cost);
            }

            // The name is cleared so a repeated Stop logs nothing.
            TimeCostHelper._name = string.Empty;
        }
    }
}
