/*
 * Width and height pair, set once by the constructor and not settable from outside the class.
 */
using System.Runtime.CompilerServices;

namespace Disc2Device
{
    public class Resolution
    {
        public int Width { get; private set; }
        public int Height { get; private set; }

        public Resolution(int width, int height)
        {
            Width = width;
            Height = height;
        }
    }
}
