/*
 * Owns one settings-library project created through a COM factory, routes library messages to a
 * .NET event, and keeps a list of tasks whose durations and aspect ratios decide the project's
 * preferred aspect ratio. Tasks made with AppendTask are tracked for cancellation and for that
 * choice; tasks from CreateTask are not. Dispose releases the factory's COM reference, while the
 * finalizer path only calls ObjectNotDisposedError.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Ellemex.Library.Extensions;
using NEE;
using NeTargetSettingsLib;

#pragma warning disable 1591
namespace Elnolin.DataModel
{
  internal class TargetSettingsProject : IDisposable
  {
    private readonly List<TargetSettingsTask> tasks = new List<TargetSettingsTask>();
    /// <summary>
    /// Not readonly, so Dispose can release it and then set it to null.
    /// </summary>
    private TargetSettingsFactory targetSettingsFactory = new TargetSettingsFactoryClass();
    private readonly TargetSettingsCallback callback;
    private readonly IProjectSettings projectSettings;
    
    internal TargetSettingsCallback Callback
    {
      get { return callback; }
    }

    internal TargetSettingsFactory Factory
    {
      get { return targetSettingsFactory; }
    }
    
    public IProjectSettings ProjectSettings
    {
      get { return projectSettings; }
    }

    #region Class methods (by static or instance)

    #region Class constructors

    public TargetSettingsProject(ELLEMEX_PROJECT projectType, ELLEMEX_TV_FORMAT tvFormat)
    {
      // The callback must exist before CreateProject, since the library receives it there and
      // reports messages through it.
      this.callback = new TargetSettingsCallback(this);
      this.targetSettingsFactory.CreateProject(projectType, tvFormat, this.callback, out projectSettings);
    }
    #endregion Class constructors

    #region IDisposable implementation
    protected virtual void Dispose(bool disposing)
    {
      if (!disposing)
      {
        this.ObjectNotDisposedError();
        return;
      }

      // Dispose managed resources.
      if (targetSettingsFactory != null)
      {
        if (Marshal.IsComObject(targetSettingsFactory)) Marshal.ReleaseComObject(targetSettingsFactory);
        // Setting the field to null makes a second Dispose do nothing.
        targetSettingsFactory = null;
      }
    }

    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize(this);
    }

    ~TargetSettingsProject()
    {
      this.Dispose(false);
    }
    #endregion IDisposable implementation

    #region Register callback method

    /// <summary>
    /// Forwards library messages from IAppCallback to the owning project's OnReceiveMessage.
    /// </summary>
    internal class TargetSettingsCallback : IAppCallback
    {
      private readonly TargetSettingsProject project;

      #region Class constructors

      public TargetSettingsCallback(TargetSettingsProject project)
      {
        this.project = project;
      }

      #endregion Class constructors

      public void ReceiveMessage(APP_MESSAGE_TYPE type, string message)
      {
        this.project.OnReceiveMessage(type, message);
      }
    }

    #endregion Register callback method

    #region ReceiveMessage event

    public event EventHandler<ReceiveMessageEventArgs> ReceiveMessage;

    private void OnReceiveMessage(APP_MESSAGE_TYPE type, string message)
    {
      // Copying the delegate first keeps the null check and the call on the same handler list,
      // even if a subscriber leaves in between.
      EventHandler<ReceiveMessageEventArgs> handler = this.ReceiveMessage;
      if (handler != null)
        handler(this, new ReceiveMessageEventArgs(type, message));
    }
    #endregion ReceiveMessage event

    public TargetSettingsTask CreateTask()
    {
      // The returned task is not added to tasks, so CancelEstimation and PreferredAspectRatio
      // ignore it.
      return new TargetSettingsTask(this);
    }

    public TargetSettingsTask AppendTask(PublishDataItem item)
    {
      var task = new TargetSettingsTask(item, this);
      tasks.Add(task);
      return task;
    }
   
    /// <summary>
    /// Sets the abort flag of every appended task.
    /// </summary>
    public void CancelEstimation()
    {
      foreach(var task in tasks)
        task.Cancel();
    }

    public static int DefaultVideoBitrateForDvd
    {
      get { return 5194752; }
    }

    // Get preferred aspect-ratio for project (depending on forecasted aspect-ratio of each task, weighted by 
    // duration of the task).
    public TLAspectRatio PreferredAspectRatio
    {
      get
      {
        TimeSpan durationOfTasksLandscape = TimeSpan.Zero;
        TimeSpan durationOfTasksWide = TimeSpan.Zero;

        foreach(var task in tasks)
        {
          TLAspectRatio ratio = task.AspectRatio.ToTLAspectRatio();
          if (ratio == TLAspectRatio.cAspectRatio4to3)
          {
            durationOfTasksLandscape +=  task.Duration;
          }
          else if (ratio == TLAspectRatio.cAspectRatio16to9)
          {
            durationOfTasksWide +=  task.Duration;
          }
        }
        // For example, 10 min of 4:3 tasks and 5 min of 16:9 tasks give 4:3; equal totals,
        // including no tasks at all, give 16:9.
        return durationOfTasksLandscape > durationOfTasksWide 
          ? TLAspectRatio.cAspectRatio4to3 : TLAspectRatio.cAspectRatio16to9;
      }
    }
    #endregion Class methods (by static or instance)
  }
}
#pragma warning restore 1591
