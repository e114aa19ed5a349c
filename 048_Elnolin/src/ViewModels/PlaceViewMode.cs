/*
 * Two place display layouts, stacked or detailed, with Stack as the zero default.
 */
using System.Collections.Generic;

namespace Elnolin.ViewModels
{
    public enum PlaceViewMode
    {
        Stack,
        Detail,
    }
}
