/*
 * An ObservableCollection whose CollectionChanged notifications are delivered to each subscriber
 * on that subscriber's own thread context. OnCollectionChanged walks the handler list one delegate
 * at a time. Handlers whose target is a WPF DispatcherObject run through that object's Dispatcher.
 * Targets implementing ISynchronizeInvoke run through Invoke. Every other handler, including
 * static ones whose Target is null, runs inline on the thread that changed the collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Threading;
using System.Windows.Threading;

namespace DeviceManage
{
    [Serializable]
    public class BindableCollection<T> : ObservableCollection<T>
    {
        public BindableCollection()
        {
        }

        public BindableCollection(List<T> list)
            : base(list)
        {
        }

        /// <summary>
        /// Copies the items straight into Items, so no CollectionChanged is raised while filling. A
        /// null list throws ArgumentOutOfRangeException, not ArgumentNullException.
        /// </summary>
        public BindableCollection(IEnumerable<T> list)
        {
            if (list == null)
            {
                throw new ArgumentOutOfRangeException("The list parameter cannot be null.");
            }

            foreach (T item in list)
            {
                Items.Add(item);
            }
        }

        /// <summary>
        /// Overriding the event gives this class its own handler list, and OnCollectionChanged
        /// reads that list instead of the base class's.
        /// </summary>
        public override event NotifyCollectionChangedEventHandler CollectionChanged;

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // Copied to a local so that a subscriber removed on another thread cannot turn the
            // delegate null between the check and the loop.
            var collectionChange = CollectionChanged;
            if (collectionChange != null)
            {
                // Marks the collection busy for the whole dispatch, so changes that handlers
                // attempt while other handlers are still being notified go through the base class
                // reentrancy check.
                using (this.BlockReentrancy())
                {
                    foreach (var handler in collectionChange.GetInvocationList())
                    {
                        var eh = (NotifyCollectionChangedEventHandler)handler;

                        var d = handler.Target as DispatcherObject;
                        var si = handler.Target as ISynchronizeInvoke;
                        if (d != null)
                        {
                            // Dispatcher.Invoke is synchronous: this thread waits until the
                            // handler has run on the target's dispatcher thread. Any exception the
                            // handler throws there is discarded.
                            d.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(delegate
                                                                                               {
                                                                                                   try
                                                                                                   {
                                                                                                       eh(this, e);
                                                                                                   }
                                                                                                   catch (Exception)
                                                                                                   {
                                                                                                   }
                                                                                               }));
                        }
                        else if (si != null)
                        {
                            // ISynchronizeInvoke.Invoke also blocks until the handler has returned
                            // on the target's thread.
                            si.Invoke(handler, new object[] { this, e });
                        }
                        else
                        {
                            eh(this, e);
                        }
                    }
                }
            }
        }
    }
}
