/*
 * Runs pipelines of delegate calls on background threads. A PipelineOrder holds an ordered
 * collection of OrderItem steps, and each step wraps a delegate and its arguments.
 * OrderProcessingFactory keeps booked orders on a lock-guarded stack and runs a boss thread that
 * pairs each popped order with an idle worker. Workers execute the steps in sequence and use the
 * Completed results to decide whether to continue. Items and orders draw their ids from one static
 * counter. StartOrderProcessing must be called before booked orders are handed out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using BackItUp.Infrastructure.Logger;
using System.Collections.ObjectModel;
using BackItUp.NLogger;
using BIUCore.Error;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace BackItUp.Infrastructure.Threads
{
    /// <summary>
    /// Carries no data beyond the base EventArgs.
    /// </summary>
    public class OrderProcessingEventArgs : EventArgs
    {
        public OrderProcessingEventArgs()
            : base()
        { 
        }
    }


    #region Thread Models

    /// <summary>
    /// Order completed event will be raised out
    /// </summary>
    public class OderCompletedEventArgs
    {
        /// <summary>
        /// Handled = true, will run next item in the same order, orderwise
        /// </summary>
        public bool Handled { get; set; }

        /// <summary>
        /// Only matters when a handler sets Handled. The RaiseCompleted methods return true when
        /// Handled is false or CanContinue is true, so Handled true with CanContinue false is the
        /// one combination that stops the rest of the pipeline.
        /// </summary>
        public bool CanContinue { get; set; }

        public BackItUpResult Result { get; protected set; }

        public OderCompletedEventArgs(BackItUpResult result)
        {
            Result = result;
        }
    }
    #endregion

    public class OrderItem : IOrderItem
    {
        public event OderCompletedEventHandler Completed;
        public event EventHandler Abort;

        /// <summary>
        /// Set from the factory's static counter when the instance is built, so item ids and order
        /// ids share one increasing sequence that starts at 1.
        /// </summary>
        private readonly uint _id = OrderProcessingFactory.UniqueIdentify;
        public uint ID
        {
            get { return this._id; }
        }

        /// <summary>
        /// Used in the thread log lines. It reports the registered delegate's method name, or "No
        /// name" before any delegate is registered.
        /// </summary>
        public string Name
        {
            get
            {
                if (this._executeMethod != null)
                {
                    return this._executeMethod.Method.Name;
                }

                return "No name";
            }
        }

        private Delegate _executeMethod;
        private object[] _methodParams;
        public object[] MethodParameters
        {
            get { return this._methodParams; }
        }

        public object DataContext { get; set; }

        public OrderItem()
        {
        }

        public OrderItem(Delegate executeMethod, params object[] methodParams)
        {
            Resgister(executeMethod, methodParams);
        }

        /// <summary>
        /// Replaces any earlier delegate and arguments, so an item can be rebound before it runs.
        /// </summary>
        public void Resgister(Delegate executeMethod, params object[] methodParams)
        {
            this._executeMethod = executeMethod;
            this._methodParams = methodParams;
        }

        /// <summary>
        /// Returns whether the worker should run the next item. With subscribers, the handler's
        /// Handled and CanContinue decide. Without subscribers, the step continues when the result
        /// is null, not completed, or Successful; a completed result with any other code stops the
        /// pipeline.
        /// </summary>
        public bool RaiseCompleted(BackItUpResult myResult)
        {
            if (this.Completed != null)
            {
                LogHelper.UILogger.DebugFormat("[ Thread log ] Raised to \"Completed\" event for order item: {0}, method:{1}.",
                    Name,
                    Completed.Method.Name);

                var args = new OderCompletedEventArgs(myResult);

                Completed(this, args);

                // Example: a handler that leaves Handled false continues even for a failed step,
                // while Handled true with CanContinue false returns false.
                return !args.Handled ||  args.CanContinue;
            }

            return myResult == null || !myResult.IsCompleted || myResult.Code == ErrorCode.Successful;
        }

        /// <summary>
        /// The worker's Abort calls this for the item that is current at that moment, on the thread
        /// that requested the abort, before the cancel flag is set.
        /// </summary>
        public void RaiseAbort()
        {
            if (this.Abort != null)
            {
                LogHelper.UILogger.DebugFormat("[ Thread log ] Raised to \"Abort\" event for order item: {0}, method:{1}.",
                    Name,
                    Abort.Method.Name);
                var args = new EventArgs();

                this.Abort(this, args);
            }
        }

        /// <summary>
        /// Call BackProcessFactory.EnqueueOder to trigger
        /// </summary>
        /// <returns></returns>
        public BackItUpResult ExecuteMethod()
        {
            // DynamicInvoke passes the stored arguments in order. The cast gives null when the
            // delegate returns nothing or some other type, and the worker then moves on without
            // waiting.
            if (_executeMethod != null)
            {
                return _executeMethod.DynamicInvoke(_methodParams) as BackItUpResult;
            }

            return null;
        }
    }

    /// <summary>
    /// Order: which combines of many order item to be completed sequencially. 
    /// </summary>
    public class PipelineOrder : IPipelineOrder
    {
        public event OderCompletedEventHandler Completed;
        public event EventExceptionHappenedHandler ExceptionHappened;

        public uint ID
        {
            get { return this._id; }
        }

        private readonly uint _id = OrderProcessingFactory.UniqueIdentify;
        public string Description { get; private set; }
        public string Name { get; private set; }
        public object DataContext { get; set; }

        public Collection<IOrderItem> OrderItems { get; set; }

        /// <summary>
        /// OrderItems is not set here and must be assigned before the order runs. Otherwise the
        /// worker ends the order through an OperationCanceledException.
        /// </summary>
        public PipelineOrder(string name, string description = null)
        {
            this.Name = name;
            this.Description = description;
        }

        /// <summary>
        /// For copying
        /// </summary>
        /// <param name="item"></param>
        public PipelineOrder(IPipelineOrder item)
        {
            this.Name = item.Name;
            this.Description = item.Description;
            // The copy gets the same collection instance, so changes to the items through either
            // order show in both. It receives its own new ID and none of the original's event
            // subscribers.
            this.OrderItems = item.OrderItems;
        }

        /// <summary>
        /// Unlike OrderItem, this returns true whenever there are no subscribers. The worker calls
        /// it once per order, after the steps have finished, and does not use the result.
        /// </summary>
        public bool RaiseCompleted(BackItUpResult oderResult)
        {
            if (this.Completed != null)
            {
                var args = new OderCompletedEventArgs(oderResult);

                LogHelper.UILogger.DebugFormat("[ Thread log ] Raised to \"Completed\" event for order: {0}, method: {1}.",
                    this.ID,
                    Completed.Method.Name);
                Completed(this, args);

                return !args.Handled || args.CanContinue;
            }

            return true;
        }

        /// <summary>
        /// With no subscriber, the exception is only written to the debug log.
        /// </summary>
        public void RaiseExceptionHappenedEvent(Exception ex)
        {
            if (this.ExceptionHappened != null)
            {
                this.ExceptionHappened(this, ex);
            }
            else
            {
                LogHelper.UILogger.Debug("Failed", ex);
            }
        }
    }

    public class OrderProcessingFactory : IOrderProcessingFactory, IDisposable
    {
        /// <summary>
        /// A stack, so the most recently booked order is handed out first. Every access happens
        /// under a lock on this collection.
        /// </summary>
        private Stack<IPipelineOrder> _orders = new Stack<IPipelineOrder>();
        private Collection<IOrderProcessingWorker> _workers = new Collection<IOrderProcessingWorker>();
        /// <summary>
        /// Zero or negative means unlimited; the constructor's default is -1.
        /// </summary>
        private readonly int _maxOrderCount = 0;
        /// <summary>
        /// Non-null once StartOrderProcessing has run. It is cleared only by StopOrderProcessing.
        /// </summary>
        private Thread _boss = null;

        /// <summary>
        /// With a name, only pending orders of that name are removed, and only workers currently
        /// running an order of that name are aborted. With no name, every pending order is dropped
        /// and every worker is aborted.
        /// </summary>
        public void CancelAllOrders(string name = null)
        {
            if (this._orders == null)
            {
                return;
            }

            lock (this._orders)
            {
                if (!string.IsNullOrEmpty(name))
                {
                    var newOrders = new List<IPipelineOrder>();

                    foreach (var order in this._orders)
                    {
                        if (order.Name != name)
                        {
                            newOrders.Add(order);
                        }
                    }

                    this._orders.Clear();
                    foreach (var order in newOrders)
                    {
                        this._orders.Push(order);
                    }
                }
                else
                {
                    this._orders.Clear();
                }
            }

            // Workers are aborted outside the stack lock. Aborting sets the worker's cancel flag
            // and raises the current item's Abort event.
            foreach (var worker in this._workers)
            {
                if (string.IsNullOrEmpty(name) ||
                    (worker.IsWorking && worker.WorkingOrderName == name))
                {
                    worker.Abort();
                }
            }
        }

        /// <summary>
        /// Book an order which will orderWise process when thread processing is runing.
        /// </summary>
        /// <param name="order"></param>
        public void BookAnOrder(IPipelineOrder order)
        {
            if (order == null || this._orders == null)
            {
                LogHelper.UILogger.Debug("oder You can't  input an null parameter.");
                return;
            }

            lock (this._orders)
            {
                // Makes room by popping from the top, which removes the most recently booked
                // orders. For example, with a limit of 3 and 3 orders waiting, one is popped
                // before the new order is pushed.
                while (this._maxOrderCount > 0 &&
                    this._orders.Count > this._maxOrderCount - 1)
                {
                    this._orders.Pop();
                }

                this._orders.Push(order);

                LogHelper.UILogger.DebugFormat("[ Thread log ] Factory booked an order: {0}, name: {1}, items: {3}, description: {2}",
                    order.ID,
                    order.Name,
                    order.Description,
                    order.OrderItems != null ? order.OrderItems.Count : 0);
            }
        }

        /// <summary>
        /// Returns false if a boss thread already exists. IsRunning becomes true only after the
        /// boss thread begins running.
        /// </summary>
        public bool StartOrderProcessing()
        {
            if (this._boss != null)
            {
                // Have been started already!
                return false;
            }

            this._boss = new Thread(OderProcessingBossProc)
            {
                IsBackground = true,
            };

            this._boss.Start();

            return true;
        }

        /// <summary>
        /// Returns true at once when nothing is running. Otherwise it clears IsRunning, stops each
        /// worker, waits up to 3 seconds for the boss, and returns false.
        /// </summary>
        public bool StopOrderProcessing()
        {
            if (!this.IsRunning)
            {
                return true;
            }

            lock (this)
            {
                this.IsRunning = false;
            }

            foreach (var worker in this._workers)
            {
                worker.Stop();
            }

            if (this._boss != null)
            {
                this._boss.Join(3000);
                this._boss = null;
            }

            return false;
        }

        public bool IsRunning { get; private set; }

        /// <summary>
        /// Thread maxOrderCount
        /// </summary>
        /// <param name="maxOrderCount"></param>
        public OrderProcessingFactory(int maxOrderCount = -1, int workerCount = 1)
        {
            // Worker threads are created lazily, on the first order each worker receives.
            this._maxOrderCount = maxOrderCount;

            // Workers are named counting down. For example, workerCount 2 gives "thread 1" and
            // then "thread 0".
            while (workerCount > 0)
            {
                workerCount -= 1;
                this._workers.Add(new OrderProcessingWorker(string.Format("thread {0}",workerCount)));
            }

            // 添加退出事件处理
            if (Application.Current != null)
            {
                // Removed again by Dispose or the finalizer.
                Application.Current.Exit += new ExitEventHandler(OnApplicationExitEvent);
            }
        }

        private static uint _uniqueIdentify = 0;

        /// <summary>
        /// Each read increments the counter, so two reads give two different ids.
        /// </summary>
        public static uint UniqueIdentify
        {
            get 
            {
                _uniqueIdentify++;

                return _uniqueIdentify;
            }
        }

        /// <summary>
        /// Runs on the boss thread. It waits for an idle worker, then for an order, hands that
        /// order to the worker, and repeats while IsRunning is true. Both waits poll every 5 ms.
        /// </summary>
        private void OderProcessingBossProc()
        {
            try
            {
                IPipelineOrder myOrder = null;
                this.IsRunning = true;

                IOrderProcessingWorker worker = null;
                while (this.IsRunning)
                {
                    // An idle worker found earlier is held across iterations until an order
                    // arrives, so no order is popped while every worker is busy.
                    if (worker == null)
                    {
                        worker = this.QueryIdleWorker();

                        if (worker == null)
                        {
                            Thread.Sleep(5);

                            continue;
                        }
                    }

                    if (this._orders != null)
                    {
                        lock (this._orders)
                        {
                            myOrder = this._orders == null || this._orders.Count <= 0 ? null : this._orders.Pop();
                        }
                    }

                    if (myOrder == null)
                    {
                        Thread.Sleep(5);

                        continue;
                    }
                    else
                    {
                        worker.Assign(myOrder);
                        // The worker has to be found again, because Assign marks it as working.
                        worker = null;
                    }
                }
            }
            catch (ThreadAbortException ex)
            {
                LogHelper.UILogger.InfoFormat("OderProcessingBossProc", ex);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Whenever the boss exits, for any reason, all orders still pending are discarded.
                this._orders.Clear();

                this.IsRunning = false;
            }
        }

        private IOrderProcessingWorker QueryIdleWorker()
        {
            foreach (var worker in this._workers)
            {
                if (!worker.IsWorking)
                {
                    return worker;
                }
            }

            return null;
        }

        /// <summary>
        /// On application exit, the exit subscription is removed and the boss thread is aborted
        /// immediately.
        /// </summary>
        private void OnApplicationExitEvent(object sender, ExitEventArgs e)
        {
            Dispose(false);

            // 立即停止线程
            if (this._boss != null)
            {
                this._boss.Abort();
            }
        }

        ~OrderProcessingFactory()
        {
            Dispose(false);
        }

        /// <summary>
        /// isDisposing is ignored; this only unsubscribes from the application Exit event.
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
            if (Application.Current != null)
            {
                Application.Current.Exit -= new ExitEventHandler(OnApplicationExitEvent);
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
