/*
 * Caption text and an icon set that together describe a button.
 */
namespace Elnolin.Sdk.Composition
{
    using System.ComponentModel.Design;

    public interface IButtonFactoryDescription
    {
        string Caption { get; }

        IButtonIconSet Icons { get; }
    }
}
