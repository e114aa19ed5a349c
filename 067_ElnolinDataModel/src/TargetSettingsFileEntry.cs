/*
 * Data holder for one source file: its path and duration are fixed at construction, and its status
 * is updated later by the file list.
 */
using System;
using NeTargetSettingsLib;

#pragma warning disable 1591
namespace Elnolin.DataModel
{
  /// <summary>
  /// Abstract data object to wrap target-settings file data.
  /// </summary>
  public class TargetSettingsFileEntry
  {
    public TargetSettingsFileEntry(string path, TimeSpan duration)
    {
      this.Path = path;
      this.Duration = duration;
      // Status starts as invalid until SetStatus on the file list changes it.
      this.Status = ELLEMEX_FILE_STATUS.cStatusInvalidFile;
    }

    public TimeSpan Duration { get; private set; }
    public string Path { get; private set; }
    public ELLEMEX_FILE_STATUS Status { get; set; }
  }
}
#pragma warning restore 1591
