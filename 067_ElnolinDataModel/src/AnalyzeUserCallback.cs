/*
 * Holds an Abort flag for analysis and discards any reported progress.
 */
using System;
using NeTargetSettingsLib;

#pragma warning disable 1591
namespace Elnolin.DataModel
{
  internal class AnalyzeUserCallback : IUserCallback
  {
    public int Abort { get; set; }
    public double Progress { set { } }
  }
}
