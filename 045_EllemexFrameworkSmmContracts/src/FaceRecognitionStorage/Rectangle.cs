/*
 * Plain mutable box of double Top, Left, Width and Height, with no range checks.
 */
namespace Ellemex.Framework.SmmContracts.FaceRecognitionStorage
{
    public class Rectangle
    {
        public double Top { get; set; }
        public double Left { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
    }
}
