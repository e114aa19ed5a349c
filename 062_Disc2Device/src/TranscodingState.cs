namespace Disc2Device
{
  #region Using directives
  #endregion

  /// <summary>
  /// Five transcoding states, numbered 0 to 4 in declaration order.
  /// </summary>
  public enum TranscodingState
  {
    Preparing,
    Waiting,
    Running,
    Failed,
    Finished
  }
}
