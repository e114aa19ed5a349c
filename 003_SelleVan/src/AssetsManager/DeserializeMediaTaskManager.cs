using System.Collections.Generic;
using System.Threading;
using SelleVan.Editing;

namespace SelleVan.AssetsManager
{
    /// <summary>
    /// Hands the restore tasks of a library to its worker one at a time: a task is handed out
    /// only once the categories have loaded and the task before it is done. When a task is done,
    /// LibraryDeserializeEvent tells which library it restored.
    /// </summary>
    public class DeserializeMediaTaskManager
    {
        private readonly Queue<DeserializeMediaTask> _tasks = new Queue<DeserializeMediaTask>();
        private readonly object _locker = new object();
        private DeserializeMediaTask _currentTask;
        private bool _contentLoaded;

        public bool ContentLoaded
        {
            get
            {
                lock (_locker)
                {
                    return _contentLoaded;
                }
            }
            set
            {
                lock (_locker)
                {
                    _contentLoaded = value;
                    Monitor.PulseAll(_locker);
                }
            }
        }

        public bool HasTasks
        {
            get
            {
                lock (_locker)
                {
                    return _tasks.Count > 0;
                }
            }
        }

        public void AddTask(DeserializeMediaTask task)
        {
            lock (_locker)
            {
                _tasks.Enqueue(task);
                Monitor.PulseAll(_locker);
            }
        }

        /// <summary>
        /// The next task, or null when none is queued. Waits while the categories are loading or
        /// the task before is not done.
        /// </summary>
        public DeserializeMediaTask GetFirstTask()
        {
            lock (_locker)
            {
                while (_tasks.Count > 0 && (!_contentLoaded || _currentTask != null))
                {
                    Monitor.Wait(_locker);
                }
                if (_tasks.Count == 0)
                {
                    return null;
                }
                _currentTask = _tasks.Dequeue();
                return _currentTask;
            }
        }

        public void NotifyCurrentTaskDone()
        {
            DeserializeMediaTask done;
            lock (_locker)
            {
                done = _currentTask;
                _currentTask = null;
                Monitor.PulseAll(_locker);
            }
            if (done != null)
            {
                EditingSolution.GetEvent<LibraryDeserializeEvent>().Publish(new LibraryDeserializeArgs(done.LibraryId, done.ID));
            }
        }

        public void NotifyContentLoaded()
        {
            ContentLoaded = true;
        }
    }
}
