/*
 * Adds hover, pressed and checked image URIs to the default and disabled pair.
 */
using System;

namespace Elnolin.Sdk.Composition
{
    public class ButtonIconSet : IconSet, IButtonIconSet
    {
        public Uri Hover { get; set; }

        public Uri Pressed { get; set; }

        public Uri Checked { get; set; }
    }
}
