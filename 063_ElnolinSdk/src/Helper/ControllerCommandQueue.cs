/*
 * Runs commands against one controller in order on a background TaskScheduler that starts on
 * demand and stops after a period of idleness. Enqueue adds a command under queueGuard, creates
 * the scheduler if needed and records the command as the newest of its exact type. It then prunes
 * the queue through RemoveSuperfluousCommands, which may also stop the command currently
 * executing. ProcessChunk takes one command per call from the front, publishes it as
 * currentCommand while it runs and disposes it afterwards. Stop detaches the controller and
 * discards everything.
 */
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmBasics.Helper;
using Ellemex.Library.Helper;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace Elnolin.Sdk.Helper
{
    public abstract class ControllerCommandQueue<TController> where TController : class
    {
        /// <summary>
        /// Created once per closed generic type by GetIpc and shared by every queue of that type.
        /// </summary>
        private static SimpleIpc ipc;
        private Func<string> getDisplayNameFunc;
        private string displayName;
        private TaskScheduler scheduler;
        /// <summary>
        /// Guarded by queueGuard; pruning can reorder it, see RemoveAllCommandsExcept.
        /// </summary>
        private List<ControllerCommand<TController>> queue = new List<ControllerCommand<TController>>();
        private object queueGuard = new object();
        /// <summary>
        /// The command ProcessChunk is executing, null between commands; guarded by
        /// currentCommandGuard so StopCurrentIfNeeded can inspect it from an enqueuing thread.
        /// </summary>
        private ControllerCommand<TController> currentCommand;
        private object currentCommandGuard = new object();
        private string prefix;
        /// <summary>
        /// Measures idle time since the last command finished; ProcessChunk compares it with
        /// timeToStopScheduler.
        /// </summary>
        private Stopwatch nothingToDoWatch = new Stopwatch();
        private TimeSpan timeToStopScheduler;
        private int myId = ++id;
        static int id = 0;
        /// <summary>
        /// Newest enqueued command per exact runtime type, locked on itself; entries persist after
        /// execution and are cleared only by Stop.
        /// </summary>
        private Dictionary<Type, ControllerCommand<TController>> lastCommandOfType = new Dictionary<Type, ControllerCommand<TController>>();

        protected ControllerCommandQueue(TController controller, Func<string> getDisplayNameFunc, string prefix, int secondsToStopScheduler)
        {
            this.Controller = controller;
            this.getDisplayNameFunc = getDisplayNameFunc;
            this.prefix = prefix;
            this.timeToStopScheduler = TimeSpan.FromSeconds(secondsToStopScheduler);
        }

        public void Enqueue(ControllerCommand<TController> command)
        {
            lock (queueGuard)
            {
                if (command == null)
                    throw new ArgumentNullException("command");

                // Rebuilds the scheduler if it was stopped, so enqueuing is also what restarts
                // processing.
                EnsureScheduler();
                queue.Add(command);
                lock (lastCommandOfType)
                {
                    lastCommandOfType[command.GetType()] = command;
                }

                // Pruning runs while queueGuard is still held, so TryDequeue cannot take the new
                // command before it has been checked.
                RemoveSuperfluousCommands();
            }
        }

        /// <summary>
        /// Stellt <paramref name="command"/> in die Warteschlange wenn die Ausführung bereits gestartet wurde.
        /// (Keinen Sinn mehr für Commands vor dem ersten Laden mit Elnolin)
        /// </summary>
        public bool EnqueueIfActive(ControllerCommand<TController> command)
        {
            bool didEnqueue = false;

            lock (queueGuard)
            {
                // A null scheduler means processing has not started or was stopped; the command is
                // then not queued and false is returned.
                if (this.scheduler != null)
                {
                    // Monitor locks are re-entrant, so Enqueue can take queueGuard again on this
                    // thread.
                    this.Enqueue(command);
                    didEnqueue = true;
                }
            }

            return didEnqueue;
        }

        public bool Any()
        {
            lock (queueGuard)
            {
                return queue.Any();
            }
        }

        public bool WaitUntilEmpty(TimeSpan timeout)
        {
            Stopwatch watch = Stopwatch.StartNew();
            // Polls every 50 ms; an empty queue does not mean the last dequeued command has
            // finished executing.
            while (Any() && watch.Elapsed < timeout)
                Thread.Sleep(50);

            return !Any();
        }

        public void Stop()
        {
            if (Controller != null)
            {
                // Only the first call gets here; with Controller null, ProcessChunk drops any
                // command it still dequeues without executing it.
                Controller = null;
                StopScheduler(true);

                getDisplayNameFunc = null;

                // isDestroy removes and disposes IsNeverRemove commands as well.
                RemoveAllCommands(true);

                lock (lastCommandOfType)
                {
                    this.lastCommandOfType.Clear();
                }
            }
        }


        public bool TryGetLastCommandOfType(Type type, out ControllerCommand<TController> command)
        {
            bool found;
            lock (lastCommandOfType)
            {
                found = lastCommandOfType.TryGetValue(type, out command);
            }
            // No exact match, so commands whose type derives from type are considered instead.
            if (!found)
            {
                // Finde die letztes Command, bei dem type einer der Basistypen ist.
                lock (lastCommandOfType)
                {
                    foreach (var item in lastCommandOfType)
                    {
                        if (item.Key.IsSubclassOf(type))
                        {
                            // Smallest Age wins, i.e. the most recently created or reset command;
                            // command starts null because TryGetValue failed.
                            if (command == null || command.Age > item.Value.Age)
                            {
                                command = item.Value;
                            }
                        }
                    }
                }
                if (command != null)
                    found = true;
            }
            return found;
        }

        public override string ToString()
        {
            return prefix + " " + DebugHelper.DebugString(myId) + " (" + DisplayName + ")";
        }

        #region protected

        /// <summary>
        /// Entfernt überflüssige Kommandos.
        /// Wird immer bei jedem Enqueue-Versuch aufgerufen.
        /// </summary>
        protected virtual void RemoveSuperfluousCommands()
        {
            // Order matters: a RemoveAll command first clears the rest, then only the newest
            // command of the last type is kept, and only then is the last command compared with
            // the running one.
            RemoveAllIfLastIsRemoveAll();
            RemoveAllOfSameTypeAsLast();
            StopCurrentIfNeeded();
        }

        protected void StopCurrentIfNeeded()
        {
            lock (queueGuard)
            {
                lock (currentCommandGuard)
                {
                    if (queue.Any() && currentCommand != null && !currentCommand.IsStopped)
                    {
                        var commandInQueue = queue[queue.Count() - 1];
                        if (commandInQueue.IsStopCurrentOfSameType && commandInQueue.GetType() == currentCommand.GetType())
                        {
                            // Equal and alone in the queue: it is dropped, IsNeverRemove commands
                            // excepted. Equal with others queued: nothing changes. Not equal: the
                            // running command is asked to stop.
                            if (commandInQueue.IsEqual(currentCommand))
                            {
                                // Nichts nach-hollen wenn nur noch PlayCommand in Queue ist
                                if (queue.Count() == 1)
                                {
                                    this.RemoveAllCommands(false);
                                }
                            }
                            else
                            {
                                // sonst das Command stoppen
                                currentCommand.Stop();
                            }
                        }
                    }
                }
            }
        }

        protected void RemoveAllIfLastIsRemoveAll()
        {
            lock (queueGuard)
            {
                if (queue.Count() > 1)
                {
                    var commandInQueue = queue[queue.Count() - 1];
                    if (commandInQueue.IsRemoveAll)
                    {
                        // IsNeverRemove commands survive too and are placed after this one.
                        RemoveAllCommandsExcept(commandInQueue);
                    }
                }
            }
        }

        /// <summary>
        /// Drops only the command directly before the last one, and only when both have the same
        /// exact type; earlier ones of that type stay.
        /// </summary>
        protected void Remove2ndLastIfLastIsSameType()
        {
            lock (queueGuard)
            {
                if (queue.Count() > 1)
                {
                    var commandInQueue = queue[queue.Count() - 1];
                    if (queue.Count() >= 2 && commandInQueue.GetType() == queue[queue.Count() - 2].GetType())
                    {
                        RemoveCommand(queue[queue.Count() - 2]);
                    }
                }
            }
        }

        protected void RemoveAllOfSameTypeAsLast()
        {
            lock (queueGuard)
            {
                if (queue.Count() > 1)
                {
                    var last = queue[queue.Count() - 1];
                    var list = queue.ToList();
                    // Example: [A1, B1, A2] with A2 last keeps [B1, A2], and A1 is disposed. Other
                    // types keep their relative order and the last command stays last.
                    list = list.Where(c => c.GetType() != last.GetType()).ToList();
                    list.Add(last);
                    RemoveAllCommandsExcept(list);
                }
            }
        }

        private void RemoveAllCommands(bool isDestroy = false)
        {
            RemoveAllCommandsExcept(new ControllerCommand<TController>[] { }, isDestroy);
        }

        private void RemoveAllCommandsExcept(ControllerCommand<TController> command, bool isDestroy = false)
        {
            RemoveAllCommandsExcept(new ControllerCommand<TController>[] { command }, isDestroy);
        }

        private void RemoveAllCommandsExcept(IEnumerable<ControllerCommand<TController>> commandsWhichStay, bool isDestroy = false)
        {
            // Union appends IsNeverRemove commands after the requested ones and skips duplicates.
            // Example: [N, X, R] with R a RemoveAll command becomes [R, N].
            if (!isDestroy)
                commandsWhichStay = commandsWhichStay.Union(queue.Where(c => c.IsNeverRemove)).ToList();

            // Every command not kept is disposed, and the queue is then rebuilt from
            // commandsWhichStay in that order.
            foreach (var command in queue.Except(commandsWhichStay).ToList())
            {
                RemoveCommand(command);
            }
            queue.Clear();
            queue.AddRange(commandsWhichStay);
        }

        protected void RemoveCommand(ControllerCommand<TController> command)
        {
            // Disposal happens here because a removed command is never dequeued, so ProcessChunk
            // will not dispose it.
            if (command is IDisposable)
                ((IDisposable)command).Dispose();
            queue.Remove(command);
        }

        #endregion

        #region private

        private ControllerCommand<TController> TryDequeue()
        {
            ControllerCommand<TController> command = null;
            lock (queueGuard)
            {
                if (queue.Any())
                {
                    // FIFO: the oldest remaining command is taken from the front.
                    command = queue[0];
                    queue.RemoveAt(0);
                }
            }
            return command;
        }

        /// <summary>
        /// Stellt sicher, dass ein Scheduler xisitiert um Commands zu verarbeiten.
        /// </summary>
        private void EnsureScheduler()
        {
            var newScheduler = scheduler;
            if (newScheduler == null)
            {
                // Named via ToString, so DisplayName is resolved and cached when the first
                // scheduler is built.
                newScheduler = new TaskScheduler(GetIpc(), this.ToString() + " CommandQueue");
            }
            if (newScheduler.Count == 0)
            {
                newScheduler.Add(new PlayerCommandTask<TController>(this));
            }
            scheduler = newScheduler;
        }

        static SimpleIpc GetIpc()
        {
            if (ipc == null)
                ipc = new SimpleIpc(new Guid("21CF6434-2A27-4FA9-A3AC-A07486AEE6DB"), -111);
            return ipc;
        }

        private void StopScheduler(bool shallStopAlsoIfAny = false)
        {
            TaskScheduler newScheduler = null;
            lock (queueGuard)
            {
                // Unless forced, the scheduler is only detached while the queue is empty. The
                // check and the detach both happen under queueGuard, and Shutdown runs after the
                // lock is released.
                if (scheduler != null && (shallStopAlsoIfAny || !this.Any()))
                {
                    newScheduler = scheduler;
                    scheduler = null;
                }
            }
            if (newScheduler != null)
            {
                newScheduler.Shutdown();
            }
        }

        private static void BeginInvokeInNonUIThread(Action a)
        {
            SimpleTaskThreadPool.QueueUserWorkItem(() =>
            {
                Thread.CurrentThread.Name = "PlayerCommandQueue-NonUI";
                a();
            });
        }

        private TController Controller
        {
            get;
            set;
        }

        /// <summary>
        /// Calls to WriteDebug are compiled away outside DEBUG builds; the body is empty so
        /// subclasses can override it.
        /// </summary>
        [Conditional("DEBUG")]
        protected virtual void WriteDebug(string s)
        {
        }

        public string DebugString(string s)
        {
            var now = DateTime.Now;
            // Millisecond / 100 gives tenths of a second, e.g. 437 ms shows as 4.
            return now.ToLongTimeString() + "\"" + DebugHelper.DebugString(now.Millisecond / 100) + " " + this.ToString() + " " + DebugHelper.DebugString(s);
        }

        internal bool ProcessChunk()
        {
            bool schedulerStopped = false;
            var commandToExecute = TryDequeue();

            if (commandToExecute != null)
            {
                var controller = this.Controller;
                // Null after Stop: the dequeued command is then discarded without Execute or
                // Dispose.
                if (controller != null)
                {
                    // Published so StopCurrentIfNeeded on an enqueuing thread can stop it
                    // mid-execution.
                    lock (this.currentCommandGuard)
                    {
                        this.currentCommand = commandToExecute;
                    }

                    // Restarted both before and after Execute, so idle time counts only from the
                    // end of the last command.
                    this.nothingToDoWatch.Restart();
                    commandToExecute.Execute(controller);

                    lock (this.currentCommandGuard)
                    {
                        this.currentCommand = null;
                    }

                    if (commandToExecute is IDisposable)
                        ((IDisposable)commandToExecute).Dispose();

                    this.nothingToDoWatch.Restart();
                }
            }
            else
            {
                // Start does nothing on a running stopwatch, so idle time keeps accumulating
                // across empty calls.
                nothingToDoWatch.Start();

                Thread.Sleep(50);

                // Example: with secondsToStopScheduler 10, roughly 200 empty 50 ms polls pass
                // before a stop is arranged.
                if (nothingToDoWatch.Elapsed > this.timeToStopScheduler)
                {
                    lock (queueGuard)
                    {
                        if (!this.Any())
                        {
                            schedulerStopped = true;
                            // StopScheduler runs on a pool thread instead of inside ProcessChunk,
                            // and it rechecks there that the queue is still empty.
                            BeginInvokeInNonUIThread(() =>
                            {
                                StopScheduler();
                            });
                        }
                    }
                }
            }
            // false tells the caller that shutdown has been arranged.
            return !schedulerStopped;
        }

        private string DisplayName
        {
            get
            {
                // Read once and cached; if Stop clears the function before the first read, the
                // name becomes empty.
                if (displayName == null)
                    if (getDisplayNameFunc != null)
                    {
                        displayName = getDisplayNameFunc();
                    }
                    else
                    {
                        displayName = "";
                    }

                return displayName;
            }
        }

        #endregion
    }
}
