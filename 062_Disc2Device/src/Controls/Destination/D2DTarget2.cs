/*
 * Minimal list item carrying a display name and an application type.
 */
namespace Disc2Device.Controls.Destination
{
  #region Using directives
  #endregion

  public class D2DTarget2
  {
    public string DisplayName { get; set; }
    public EllemexAppType AppType { get; set; }
  }
}
