using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Ellemex.Library.Helper
{
    /// <summary>
    /// Keeps track of the objects of a kind that were created and are not yet released, through weak
    /// references, for diagnostics: the living objects can be listed, and each time one is disposed
    /// the ones still alive are traced.
    /// </summary>
    public class LifetimeSurveyor<T> where T : class
    {
        private readonly List<WeakReference> created = new List<WeakReference>();
        private readonly Func<T, string> describe;
        private readonly Func<T, bool> isReleased;
        private readonly bool traceCreation;
        private readonly bool traceLiving;

        /// <param name="describe">Text for an object in the trace.</param>
        /// <param name="isReleased">True for an object that is released though not yet collected.</param>
        /// <param name="traceCreation">Trace each object that is added.</param>
        /// <param name="traceLiving">Trace the living objects when one is disposed.</param>
        public LifetimeSurveyor(Func<T, string> describe, Func<T, bool> isReleased, bool traceCreation, bool traceLiving)
        {
            this.describe = describe ?? (o => Convert.ToString(o));
            this.isReleased = isReleased ?? (o => false);
            this.traceCreation = traceCreation;
            this.traceLiving = traceLiving;
        }

        /// <summary>
        /// The objects added that are neither collected nor released.
        /// </summary>
        public IEnumerable<T> LivingObjects
        {
            get
            {
                lock (created)
                {
                    created.RemoveAll(reference => !reference.IsAlive);
                    return created.Select(reference => reference.Target as T)
                                  .Where(item => item != null && !isReleased(item))
                                  .ToList();
                }
            }
        }

        public void AddCreated(T item)
        {
            if (item == null) throw new ArgumentNullException("item");
            lock (created)
            {
                created.Add(new WeakReference(item));
            }
            if (traceCreation)
            {
                Trace.TraceInformation("{0} created: {1}", typeof(T).Name, describe(item));
            }
        }

        /// <summary>
        /// Called when an object was disposed: traces the ones still living.
        /// </summary>
        public void NotifyObjectDisposed()
        {
            if (!traceLiving)
            {
                return;
            }
            var living = LivingObjects.ToList();
            Trace.TraceInformation("{0} disposed; {1} living: {2}", typeof(T).Name, living.Count, string.Join(", ", living.Select(describe)));
        }
    }
}
