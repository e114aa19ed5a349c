/*
 * A taskbar item that also reports which Category it belongs to.
 */
namespace Elnolin.Sdk.Composition
{
    public interface ITaskbarItem : ITaskbarItemBase
    {
        Category Category { get; }
    }
}
