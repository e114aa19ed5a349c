using System;
using System.Collections.Generic;
using System.Reflection;

namespace SelleVan.Common
{
    /// <summary>
    /// An event whose handlers are held through weak references to their targets, so that
    /// subscribing does not keep the subscriber alive. Handlers whose target is gone are dropped.
    /// </summary>
    public class WeakEvent<TDelegate> where TDelegate : class
    {
        private class Entry
        {
            public WeakReference Target;
            public MethodInfo Method;
            public Delegate Strong;
        }

        private readonly List<Entry> _entries = new List<Entry>();

        public void Add(TDelegate handler)
        {
            var d = handler as Delegate;
            if (d == null)
                return;

            lock (_entries)
            {
                _entries.Add(d.Target == null
                    ? new Entry { Strong = d }
                    : new Entry { Target = new WeakReference(d.Target), Method = d.Method });
            }
        }

        public void Remove(TDelegate handler)
        {
            var d = handler as Delegate;
            if (d == null)
                return;

            lock (_entries)
            {
                int index = _entries.FindIndex(e => e.Strong != null
                    ? e.Strong.Equals(d)
                    : e.Method == d.Method && ReferenceEquals(e.Target.Target, d.Target));
                if (index >= 0)
                    _entries.RemoveAt(index);
            }
        }

        public void Raise(object sender, EventArgs e)
        {
            var calls = new List<Delegate>();
            lock (_entries)
            {
                for (int i = _entries.Count - 1; i >= 0; i--)
                {
                    Entry entry = _entries[i];
                    if (entry.Strong != null)
                    {
                        calls.Insert(0, entry.Strong);
                        continue;
                    }

                    object target = entry.Target.Target;
                    if (target == null)
                        _entries.RemoveAt(i);
                    else
                        calls.Insert(0, Delegate.CreateDelegate(typeof(TDelegate), target, entry.Method));
                }
            }

            foreach (Delegate call in calls)
                call.DynamicInvoke(sender, e);
        }
    }
}
