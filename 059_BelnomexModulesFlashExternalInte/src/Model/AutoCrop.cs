/*
 * Plain data holder for one crop: a Ratio stored as a double, plus an integer rectangle given by
 * X, Y, Width and Height.
 */
namespace Belnomex.Modules.Flash.ExternalInterface.Model
{
    public class AutoCrop
    {
        /// <summary>
        /// Nothing here ties Ratio to Width and Height, so the two can disagree.
        /// </summary>
        private double _ratio;
        private int _x;
        private int _y;
        private int _width;
        private int _height;

        public double Ratio
        {
            get { return _ratio; }
            set { _ratio = value; }
        }

        /// <summary>
        /// X and Y are stored as given, with no bounds check, so negative values are kept.
        /// </summary>
        public int X
        {
            get { return _x; }
            set { _x = value; }
        }

        public int Y
        {
            get { return _y; }
            set { _y = value; }
        }

        public int Width
        {
            get { return _width; }
            set { _width = value; }
        }

        public int Height
        {
            get { return _height; }
            set { _height = value; }
        }
    }
}
