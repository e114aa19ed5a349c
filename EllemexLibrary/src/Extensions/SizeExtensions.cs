using System.Windows;

namespace Ellemex.Library.Extensions
{
    public static class SizeExtensions
    {
        /// <summary>
        /// Whether the size is unbounded in width or height (as a measure pass may offer).
        /// </summary>
        public static bool IsInfiniteArea(this Size size)
        {
            return double.IsInfinity(size.Width) || double.IsInfinity(size.Height);
        }
    }
}
