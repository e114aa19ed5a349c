/*
 * Unit choice between minutes and hours, numbered 0 and 1.
 */
namespace Disc2Device.Converters
{
  #region Using directives
  #endregion

  public enum TimeSpanMode
  {
    Minutes = 0,
    Hours = 1
  }
}
