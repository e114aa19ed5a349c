namespace Ellemex.Recode.CommonContracts
{
    /// <summary>
    /// A frame size in pixels: Horizontal is the width, Vertical the height.
    /// </summary>
    public class Resolution
    {
        public Resolution(int horizontal, int vertical)
        {
            Horizontal = horizontal;
            Vertical = vertical;
        }

        public int Horizontal { get; set; }

        public int Vertical { get; set; }
    }
}
