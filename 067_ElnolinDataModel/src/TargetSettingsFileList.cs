/*
 * Wraps a list of file entries for the settings library through IFileList: the library reads
 * counts, paths and durations by index and writes back each file's status.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using NeTargetSettingsLib;

namespace Elnolin.DataModel
{
  /// <summary>
  /// <para>File list handed to the target-settings configurator.</para>
  /// </summary>
  public class TargetSettingsFileList : IFileList
  {
    private readonly List<TargetSettingsFileEntry> files = new List<TargetSettingsFileEntry>();

    public IList<TargetSettingsFileEntry> Files
    {
      get { return this.files; }
    }

    public TargetSettingsFileList(IEnumerable<TargetSettingsFileEntry> items)
    {
      // The items are copied into an internal list, so later changes to the source sequence do not
      // show here.
      this.files.AddRange(items);
    }
    
    #region Methods
    
    public TimeSpan TotalDuration
    {
      get
      {
        TimeSpan link = TimeSpan.Zero;

        // Sums every entry's duration and traces each one, so 1:00 and 0:30 give 1:30; an empty
        // list gives zero.
        for (int i = 0; i < this.FileCount; i++)
        {
          Trace.TraceInformation("{0}", this.files[i].Duration.ToString());
          link += this.files[i].Duration;
        }

        return link;
      }
    }
    #endregion Methods

    #region IFileList implementation

    public int FileCount
    {
      get { return this.files.Count; }
    }

    public void GetDuration(int index, out long pVal)
    {
      // Durations go out as TimeSpan ticks of 100 ns; an out-of-range index yields -1.
      pVal = -1;
      if (index >= 0 && index < this.files.Count)
      {
        pVal = this.files[index].Duration.Ticks;
      }
    }

    public void GetFileName(int index, out string pVal)
    {
      pVal = null;
      if (index >= 0 && index < this.files.Count)
      {
        pVal = this.files[index].Path;
      }
    }

    /// <summary>
    /// Out-of-range indexes are ignored without error.
    /// </summary>
    public void SetStatus(int index, ELLEMEX_FILE_STATUS status)
    {
      if (index >= 0 && index < this.files.Count)
      {
        this.files[index].Status = status;
      }
    }

    #endregion IFileList implementation
  }
}
