/*
 * Pairs one library task-settings object with the files of a publish item, runs the library's
 * analysis on them, and exposes the resulting aspect ratio, bitrate and total duration.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System;
using NeTargetSettingsLib;
using Ellemex.Framework.MediaLibrary.Helper;

#pragma warning disable 1591
namespace Elnolin.DataModel
{
  internal class TargetSettingsTask
  {
    private readonly TargetSettingsProject project;
    private readonly TargetSettingsFileList fileList;
    private readonly ITaskSettings taskSettings;

    /// <summary>
    /// Passed to every Analyze call; Cancel sets its Abort flag.
    /// </summary>
    private AnalyzeUserCallback userCallback = new AnalyzeUserCallback();
    
    public ITaskSettings Settings
    {
      get { return taskSettings; }
    }

    #region Class methods (by static or instance)

    #region Class constructors

    public TargetSettingsTask(TargetSettingsProject project)
    {
      this.project = project;
      if (project == null)
      {
        throw new ArgumentNullException("project");
      }
      this.taskSettings = project.ProjectSettings.CreateTask();
    }

    public TargetSettingsTask(PublishDataItem item, TargetSettingsProject settingsProject)
    {
      this.project = settingsProject;
      if (item == null)
      {
        throw new ArgumentNullException("item");
      }
      // Only this constructor builds a file list, and Duration and Analyze depend on it.
      this.fileList = new TargetSettingsFileList(item.FileEntries);
      this.taskSettings = project.ProjectSettings.CreateTask();
    }

    #endregion Class constructors

    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    public void Analyze()
    {
      IConfigurator configurator;
      // A new configurator is made for each call and released in finally, even when analysis
      // fails.
      this.project.Factory.CreateConfigurator(this.project.Callback, out configurator);

      try
      {
        configurator.Analyze(this.taskSettings, this.fileList, this.userCallback);
      }
      catch (Exception e)
      {
        // Analysis errors are traced and swallowed, so callers get no exception.
        MHStackTrace.Instance.Trace(e);
      }
      finally
      {
        if (Marshal.IsComObject(configurator)) Marshal.ReleaseComObject(configurator);
      }
    }

    public void Cancel()
    {
      userCallback.Abort = 1;
    }

    public TimeSpan Duration
    {
      get { return fileList.TotalDuration; }
    }

    public AspectRatio AspectRatio
    {
      // Read live from the task settings on each call, not cached.
      get { return this.taskSettings.AspectRatio; }
    }

    public int VideoBitrate
    {
      get { return this.taskSettings.VideoBitrate; }
      // Writes go straight to the library task settings.
      set { this.taskSettings.VideoBitrate = value; }
    }
    #endregion Class methods (by static or instance)
  }
}
#pragma warning restore 1591
