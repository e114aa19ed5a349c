/*
 * Shares one lock-guarded record of a pending flag and the most recently registered host task, so
 * other code can learn whether a file dialog host is about to run or still running, and wait until
 * it is not. Registering a newer task replaces the older one, and Clear removes only the task it
 * is given.
 */
using System;
using System.Threading.Tasks;

namespace SelleVan.Common
{
    /// <summary>
    /// 文件对话框(FileDialogHost.exe)与属性窗口值更新的同步。
    /// MarkPending() 标记即将有宿主操作,Register(task) 登记宿主任务,Clear(task) 清理;
    /// WaitForIdleAsync() 等到既无 pending 也无未完成的宿主任务时返回。
    /// </summary>
    public static class DialogHostSync
    {
        private static readonly object _lock = new object();
        /// <summary>
        /// Only the latest registered task is kept; earlier ones are no longer tracked.
        /// </summary>
        private static Task _currentTask;
        private static bool _pending;

        /// <summary>
        /// 标记即将有宿主操作。
        /// WaitForIdleAsync 会据此等到宿主跑完。
        /// </summary>
        public static void MarkPending()
        {
            lock (_lock) { _pending = true; }
        }

        /// <summary>
        /// 登记当前宿主任务,并清除 pending 标记。
        /// </summary>
        public static void Register(Task task)
        {
            if (task == null) return;
            lock (_lock)
            {
                _currentTask = task;
                _pending = false;
            }
        }

        /// <summary>
        /// 宿主任务完成时清理:若为当前登记的任务则移除,并清除 pending 标记。
        /// </summary>
        public static void Clear(Task task)
        {
            if (task == null) return;
            lock (_lock)
            {
                if (ReferenceEquals(_currentTask, task))
                    _currentTask = null;
                // The pending flag is reset even when the given task is not the registered one.
                _pending = false;
            }
        }

        /// <summary>
        /// 查询当前宿主任务。
        /// </summary>
        public static Task GetCurrentTask()
        {
            lock (_lock) { return _currentTask; }
        }

        /// <summary>
        /// 查询宿主是否为即将、正在、且尚未完成。
        /// 已完成的宿主不列为 pending。
        /// </summary>
        public static bool IsPendingOrRunning
        {
            get
            {
                lock (_lock)
                {
                    // A registered task that has already completed counts as idle even before
                    // Clear is called.
                    return _pending || (_currentTask != null && !_currentTask.IsCompleted);
                }
            }
        }

        /// <summary>
        /// 清除 pending 标记。
        /// </summary>
        public static void ClearPending()
        {
            lock (_lock) { _pending = false; }
        }

        /// <summary>
        /// Loops until idle: it awaits the registered task and ignores its exceptions, or polls
        /// every 50 ms while only the pending flag is set. State is re-read after each wait because
        /// a new task may have been registered, so this never returns while the pending flag stays
        /// set without a task.
        /// </summary>
        public static async Task WaitForIdleAsync()
        {
            while (true)
            {
                Task t;
                bool active;
                lock (_lock)
                {
                    t = _currentTask;
                    active = _pending || (_currentTask != null && !_currentTask.IsCompleted);
                }
                if (!active) break;
                if (t != null && !t.IsCompleted)
                {
                    try { await t; }
                    catch { }
                }
                else
                {
                    await Task.Delay(50);
                }
            }
        }
    }
}
