/*
 * Holds URIs for a control's default and disabled images; either may be null.
 */
using System;

namespace Elnolin.Sdk.Composition
{
    public class IconSet : IIconSet
    {
        public Uri Default { get; set; }

        public Uri Disabled { get; set; }
    }
}
