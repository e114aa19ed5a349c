/*
 * Shares one small-icon SystemImagesList, created when the class is first used.
 */
namespace Ellemex.Framework.Picker.DataModel
{
  internal static class SysIconsHelper
  {
    private static readonly SystemImagesList small = new SystemImagesList(false);

    public static SystemImagesList SmallIcons
    {
      get { return small; }
    }
  }
}
