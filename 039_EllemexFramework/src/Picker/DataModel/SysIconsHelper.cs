/*
 * Holds one small-icon system image list, created once and shared through SmallIcons.
 */
namespace Ellemex.Framework.Picker.DataModel
{
	internal static class SysIconsHelper
	{
		public static SystemImagesList SmallIcons
		{
			get
			{
				return SysIconsHelper.small;
			}
		}

		private static readonly SystemImagesList small = new SystemImagesList(false);
	}
}
