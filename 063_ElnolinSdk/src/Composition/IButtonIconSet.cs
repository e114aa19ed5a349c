/*
 * Adds hover, pressed and checked image URIs to the default and disabled ones.
 */
namespace Elnolin.Sdk.Composition
{
    using System;
    using System.ComponentModel.Design;

    public interface IButtonIconSet : IIconSet
    {
        Uri Hover { get; }

        Uri Pressed { get; }

        Uri Checked { get; }
    }
}
