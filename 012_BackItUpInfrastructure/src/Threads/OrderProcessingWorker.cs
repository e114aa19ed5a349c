/*
 * Runs one pipeline order at a time on its own background thread, executing the order's items in
 * sequence. It stops when all items are done, when a step asks to stop, or when the worker is
 * cancelled or stopped. Assign hands over an order and starts the thread on first use; the thread
 * polls for an assigned order, takes it under the object's monitor, and loops over its items.
 * Abort sets a cancel flag that is checked before, during and after each step. Stop clears the
 * running flag and joins the thread, and IsOwner lets a thread that is no longer _worker leave its
 * loop.
 */
using System;
using System.Linq;
using System.Threading;
using BackItUp.Infrastructure.Logger;
using BackItUp.NLogger;
using BIUCore.Error;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;

namespace BackItUp.Infrastructure.Threads
{
    /// <summary>
    /// 一次处理一个pipeOrder,在一个pipeOrder中逐一处理所有的order item，直到全部处理完成
    /// </summary>
    class OrderProcessingWorker : IOrderProcessingWorker
    {
        /// <summary>
        /// Set true by Assign and cleared after an order finishes. The factory's boss relies on it
        /// to pick idle workers.
        /// </summary>
        public bool IsWorking { get; private set; }

        private readonly string _name;
        private IPipelineOrder _myOrder = null;
        private IOrderItem _myOrderItem = null;
        private Thread _worker = null;
        private bool _isRunning = false;
        /// <summary>
        /// Set by Abort and cleared by Assign and after each order. It applies only to the order
        /// currently running.
        /// </summary>
        private bool _isCanceling = false;

        public string WorkingOrderName
        {
            get { return _myOrder == null ? null : _myOrder.Name; }
        }

        /// <summary>
        /// The current item's Abort handlers run first. The cancel flag is then set under the same
        /// monitor that Assign and the thread use.
        /// </summary>
        public void Abort()
        {
            if (this._myOrder != null && this._myOrderItem != null)
            {
                this._myOrderItem.RaiseAbort();
            }

            Monitor.Enter(this);
            {
                _isCanceling = true;
            }
            Monitor.Exit(this);
        }

        /// <summary>
        /// Does nothing unless the thread loop has started. Otherwise it waits up to 3 seconds for
        /// the thread and forgets it, so IsOwner then accepts any thread.
        /// </summary>
        public void Stop()
        {
            if (!this._isRunning)
            {
                return;
            }

            LogHelper.UILogger.DebugFormat("[ Thread log ] Worker {0} was fired.", _name);
            
            lock (this)
            {
                this._isRunning = false;
            }

            if (this._worker != null)
            {
                this._worker.Join(3000);
                this._worker = null;
            }
        }

        /// <summary>
        /// Assign a thread, will process orders orderwise.
        /// </summary>
        /// <param name="order"></param>
        public bool Assign(IPipelineOrder order)
        {
            // A null order is refused, and the worker stays idle.
            if (order == null)
            {
                return false;
            }

            lock (this)
            {
                // The thread is created only when none exists, so after Stop or a thread exit, the
                // next Assign starts a fresh one.
                if (this._worker == null)
                {
                    this._worker = new Thread(WorkerProc)
                    {
                        IsBackground = true,
                    };

                    this._worker.SetApartmentState(ApartmentState.MTA);
                }

                if (!this._worker.IsAlive)
                {
                    this._worker.Start();
                }

                // Handing off under the lock keeps WorkerProc's TryEnter from reading a half-set
                // order. A new order also clears any earlier cancel request.
                this._myOrder = order;
                this.IsWorking = true;
                this._isCanceling = false;
            }

            return true;
        }

        public OrderProcessingWorker(string name)
        {
            this._name = name;
        }
        
        ~OrderProcessingWorker()
        {
        }
        private void WorkerProc()
        {
            try
            {
                this._isRunning = true;

                IPipelineOrder currentOrder = null;
                ErrorCode result;
                BackItUpResult orderOutMesage = null;

                while (this._isRunning && IsOwner())
                {
                    // Polls every 5 ms. The order is taken only when the monitor is free, so it is
                    // never read while Assign is still writing it.
                    if (this._myOrder == null || !Monitor.TryEnter(this))
                    {
                        Thread.Sleep(5);

                        continue;
                    }

                    currentOrder = this._myOrder;
                    this.IsWorking = true;
                    Monitor.Exit(this);

                    // 开始处理
                    result = ErrorCode.Successful;
                    // result stays Successful unless a step cancels, stops or throws.
                    // orderOutMesage holds the last step's result, which is handed on as
                    // DataContext in the order's final Completed event.
                    this._myOrderItem = null;
                    try
                    {
                        LogHelper.UILogger.DebugFormat("[ Thread log ] Worker {0} start to work on order: {3}, name:{1} description:{2}",
                            this._name,
                            currentOrder.Name,
                            currentOrder.Description,
                            currentOrder.ID);

                        // A null item list is ended through the OperationCanceledException catch
                        // below, so no error is logged and the final Completed event still carries
                        // the Successful result.
                        if (currentOrder.OrderItems == null)
                        {
                            throw new OperationCanceledException("No any order items defined.");
                        }

                        foreach (var item in currentOrder.OrderItems)
                        {
                            this._myOrderItem = item;
                            // 遇到 Abort、cancel 暂停的时候，就中断整条流水线
                            if (!this._isRunning || !IsOwner() || this._isCanceling)
                            {
                                result = ErrorCode.PipelineOrderWasCanceled;
                                break;
                            }

                            LogHelper.UILogger.DebugFormat("[ Thread log ] Worker {0} is working on order: {1}, step: {2}, method: {3}",
                                    this._name,
                                    currentOrder.ID,
                                    currentOrder.OrderItems.IndexOf(item),
                                    item.Name);

                            // Runs the step on this worker thread. A returned result whose
                            // IsCompleted is false makes the loop below wait, polling every 5 ms,
                            // until something else marks it completed or the worker is stopped or
                            // cancelled.
                            orderOutMesage = item.ExecuteMethod();

                            while (this._isRunning && IsOwner() &&
                                    !_isCanceling &&
                                    orderOutMesage != null && 
                                    !orderOutMesage.IsCompleted)
                            {
                                Thread.Sleep(5);
                            }

                            // 遇到 Abort、cancel 暂停的时候，就中断整条流水线
                            if (!this._isRunning || !IsOwner() || this._isCanceling)
                            {
                                result = ErrorCode.PipelineOrderWasCanceled;
                                break;
                            }

                            // 没有处理到最后手工取消它，通知中间步骤取消
                            if (!item.RaiseCompleted(orderOutMesage))
                            {
                                LogHelper.UILogger.DebugFormat("[ Thread log ] Worker {0}, Pipeorder was canceled! order: {1}, step: {2}, method: {3}",
                                    this._name,
                                    currentOrder.ID,
                                    currentOrder.OrderItems.IndexOf(item),
                                    item.Name);

                                // When a step declines to continue, the order finishes with that
                                // step's error code, or with PipelineOrderWasCanceled if the step
                                // returned no result.
                                result = orderOutMesage != null ? orderOutMesage.Code : ErrorCode.PipelineOrderWasCanceled;
                                break;
                            }
                        }
                    }
                    catch (OperationCanceledException)
                    {
                        // 不输出日志，取消时机已经取得，此处不在引发异常
                    }
                    catch (ThreadAbortException ex)
                    {
                        throw ex;
                    }
                    catch (Exception ex) // 识别未知异常
                    {
                        LogHelper.UILogger.DebugFormat("[ Thread log ] Worker {0} has exception \"{2}\" when doing order: {1}",
                                    this._name,
                                    currentOrder.ID,
                                    ex.Message);

                        currentOrder.RaiseExceptionHappenedEvent(ex);

                        // Any other exception ends the order early. It is reported through the
                        // order's ExceptionHappened event and recorded as ExceptionHasHappeneed in
                        // the final result.
                        result = ErrorCode.ExceptionHasHappeneed;
                    }
                    finally
                    {
                        // 队列中取出order处理后，Order处理完成后引发结束事件
                        currentOrder.RaiseCompleted(
                            new BackItUpResult(result)
                            {
                                DataContext = orderOutMesage
                            });

                        // The order's Completed event has been raised on every path out of the try
                        // above, including cancellation and exceptions.
                        LogHelper.UILogger.DebugFormat("[ Thread log ] Worker {0} has completed order: {1}", this._name, currentOrder.ID);
                    }

                    // State is reset only while this thread still owns the worker, so a thread
                    // that has been replaced cannot clear a newer thread's order.
                    Monitor.Enter(this);
                    if (IsOwner())
                    {
                        _isCanceling = false;
                        _myOrder = null;
                        _myOrderItem = null;

                        this.IsWorking = false;
                    }
                    Monitor.Exit(this);
                }
            }
            catch (ThreadAbortException ex)
            {
                LogHelper.UILogger.Debug("Failed", ex);
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Debug("Failed", ex);
            }
            finally
            {
                // When the thread leaves, it marks the worker idle and stopped and clears _worker,
                // so the next Assign creates a new thread.
                Monitor.Enter(this);

                if (IsOwner())
                {
                    _isRunning = false;
                    _isCanceling = false;
                    IsWorking = false;
                    _worker = null;
                }

                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// True when no thread is recorded or when the caller is the recorded thread.
        /// </summary>
        private bool IsOwner()
        {
            Thread worker = this._worker;
            return worker == null || worker == Thread.CurrentThread;
        }

        private void OnApplicationExitEvent(object sender, ExitEventArgs e)
        {
            Abort();

            // 立即停止线程
            if (this._worker != null)
            {
                this._worker.Abort();
            }
        }

    }
}
