/*
 * Builds context menu controls for a data context, each with an automation id.
 */
namespace Elnolin.Sdk.Composition
{
    using System.Windows.Controls;

    public interface IContextMenuItemFactory : IFactory<Control>
    {
        string AutomationId { get; }
    }
}
