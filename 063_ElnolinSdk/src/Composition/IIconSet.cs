/*
 * Image URIs for an icon's normal and disabled looks.
 */
namespace Elnolin.Sdk.Composition
{
    using System;
    using System.Windows.Markup;

    public interface IIconSet
    {
        Uri Default { get; }
        Uri Disabled { get; }
    }
}
