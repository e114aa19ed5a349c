/*
 * Value kind codes 0 to 10 for effect properties: scalar, enum, text, color, frame, position,
 * scale, speed and rect.
 */
using System;

namespace SelleVan.Editing
{
    public enum FXPropertyType
    {
        Bool = 0, //is double actually
        Long = 1,
        Double = 2,
        Enum = 3,
        Text = 4,
        Color = 5,
        Frame = 6,
        Position = 7,
        Scale = 8,
        Speed = 9,
        Rect = 10,
    }
}
