/*
 * Carries the data for an indexing state change event: the task that was processed and a read-only
 * collection of active tasks, both set once by the constructor and fixed afterwards because the
 * setters are private.
 */
using System;
using System.Collections.ObjectModel;

using Ellemex.Framework.SmmBasics;

namespace Elnolin.IndexingManager
{

  public class IndexingStateChangeEventArgs : EventArgs
  {
    #region public IndexingStateChangeEventArgs(Ellemex.Framework.SmmBasics.Task processedTask, ReadOnlyCollection<Ellemex.Framework.SmmBasics.Task> activeTasks)
    /// <summary>
    /// Task here means Ellemex.Framework.SmmBasics.Task; adding a System.Threading.Tasks import
    /// would make it ambiguous. Neither argument is checked, so either property can be null.
    /// </summary>
    public IndexingStateChangeEventArgs(Task processedTask, ReadOnlyCollection<Task> activeTasks)
    {
      ProcessedTask = processedTask;
      ActiveTasks = activeTasks;
    }
    #endregion

    #region public ReadOnlyCollection<Ellemex.Framework.SmmBasics.Task> ActiveTasks { get; private set; }
    public ReadOnlyCollection<Task> ActiveTasks { get; private set; }
    #endregion

    #region public Ellemex.Framework.SmmBasics.Task ProcessedTask { get; private set; }
    public Task ProcessedTask { get; private set; }
    #endregion

  }

}
