/*
 * Application type of a destination item; Recode items trigger the external hand-off.
 */
namespace Disc2Device.Controls.Destination
{
  #region Using directives
  #endregion

  public enum EllemexAppType
  {
    Recode = 0,
    Other = 1
  }
}
