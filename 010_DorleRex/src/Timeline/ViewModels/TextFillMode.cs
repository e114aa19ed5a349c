/*
 * Text fill modes; None is -1 so Pure, Gradient and Texture stay 0, 1 and 2.
 */
using DorleRex.Helper;
using DorleRex.Timeline.Helper;
using System.Windows;

namespace DorleRex.Timeline.ViewModels
{
    public enum TextFillMode
    {
        None = -1,
        Pure,
        Gradient,
        Texture
    }

}
